/*
 * A dialog that gathers duplicate-check settings: a count, whether to delete duplicates, whether
 * to ignore line midpoints, and which columns to compare. The constructor sets defaults and fills
 * the list box with the given columns' names. The OK handler validates the count, copies the
 * choices into the public fields and closes. isOK becomes true only on a successful OK, so callers
 * read the other fields after closing and can tell a cancel apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
namespace AlbeTro.WelvaFen
{
    /// <summary>
    /// 判断重复元素选项窗口
    /// </summary>
    public partial class DupCheckOptionForm : Form
    {
        /// <summary>
        /// The OK handler parses straight into this field, so a failed parse or a rejected
        /// delete-mode value still overwrites it (with 0 or the typed number) while isOK stays
        /// false.
        /// </summary>
        public int DupNumber;//判断重复元素数目
        public List<string> CmpColumns;//比较属性列
        public bool isDeleted;//重复删除
        public bool ignoreMidPoint;//忽略线中间点
        public bool isOK;//是否可用

        /// <summary>
        /// 构造函数
        /// </summary>
        public DupCheckOptionForm(DataColumn[] dcs)
        {
            InitializeComponent();

            this.DupNumber = 10;
            this.textBoxDupNumber.Text = this.DupNumber.ToString();
            this.checkBoxAutoDelete.Checked = false;//默认不做删除

            this.CmpColumns = new List<string>();
            
            this.isDeleted = false;
            this.ignoreMidPoint = false;
            this.isOK = false;

            //加载属性字段列表
            for (int i = 0; i < dcs.Length; i++)
            {
                // Items hold plain column-name strings; the OK handler maps selected indices back
                // to these names.
                this.listBoxCmpAttr.Items.Add(dcs[i].ColumnName);
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            //输入验证
            if (int.TryParse(this.textBoxDupNumber.Text, out this.DupNumber) && this.textBoxDupNumber.Text != "")
            {
                //是否做删除工作
                if (this.checkBoxAutoDelete.Checked)
                {
                    //进行删除时将数目设置小一点，因为删除较为耗时
                    if (this.DupNumber > 300)
                    {
                        // With deletion checked, 500 is rejected here and the dialog stays open;
                        // 300 itself passes because the test is strictly greater.
                        MessageBox.Show("在删除模式下，删除操作较耗时，请输入小于300的整数进行删除!");
                        return;
                    }
                    this.isDeleted = true;
                }

                //是否忽略线中间点
                if (this.checkBoxIgnoreMidPoint.Checked)
                {
                    this.ignoreMidPoint = true;

                }
                else
                {
                    this.ignoreMidPoint = false;
                }
                //遍历选择的字段将选择的字段加入重复判断列表
                this.CmpColumns.Clear();
                for (int i = 0; i < this.listBoxCmpAttr.SelectedItems.Count; i++)
                {
                    // An empty selection leaves CmpColumns empty.
                    this.CmpColumns.Add(this.listBoxCmpAttr.Items[this.listBoxCmpAttr.SelectedIndices[i]].ToString());
                }

                this.isOK = true;
                this.Close();
            }
            else
            {
                MessageBox.Show("请输入合法的整数!");
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 对文本框进行验证
        /// </summary>
        private void textBoxDupNumber_TextChanged(object sender, EventArgs e)
        {
            int value;
            if (!int.TryParse(this.textBoxDupNumber.Text, out value) && this.textBoxDupNumber.Text != "")
            {
                MessageBox.Show("请输入合法的整数!");
                // Non-integer text such as "abc" resets to "10"; an empty box is allowed while
                // typing and is rejected only when OK is pressed.
                this.textBoxDupNumber.Text = "10";
            }
        }
    }
}
