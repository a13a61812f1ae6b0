using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace AlbeTro.WelvaFen
{
    partial class DupCheckOptionForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelDupNumber = new System.Windows.Forms.Label();
            this.textBoxDupNumber = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelAutoDelete = new System.Windows.Forms.Label();
            this.checkBoxAutoDelete = new System.Windows.Forms.CheckBox();
            this.listBoxCmpAttr = new System.Windows.Forms.ListBox();
            this.labelCmpAttr = new System.Windows.Forms.Label();
            this.labelDupNumberExp = new System.Windows.Forms.Label();
            this.labelIgnoreMidPoint = new System.Windows.Forms.Label();
            this.checkBoxIgnoreMidPoint = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // labelDupNumber
            // 
            this.labelDupNumber.AutoSize = true;
            this.labelDupNumber.Location = new System.Drawing.Point(43, 44);
            this.labelDupNumber.Name = "labelDupNumber";
            this.labelDupNumber.Size = new System.Drawing.Size(136, 21);
            this.labelDupNumber.TabIndex = 0;
            this.labelDupNumber.Text = "重复元素数量";
            // 
            // textBoxDupNumber
            // 
            this.textBoxDupNumber.Location = new System.Drawing.Point(217, 41);
            this.textBoxDupNumber.Name = "textBoxDupNumber";
            this.textBoxDupNumber.Size = new System.Drawing.Size(216, 31);
            this.textBoxDupNumber.TabIndex = 1;
            this.textBoxDupNumber.TextChanged += new System.EventHandler(this.textBoxDupNumber_TextChanged);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(113, 448);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(150, 39);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "确认";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(283, 448);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(150, 39);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelAutoDelete
            // 
            this.labelAutoDelete.AutoSize = true;
            this.labelAutoDelete.Location = new System.Drawing.Point(43, 122);
            this.labelAutoDelete.Name = "labelAutoDelete";
            this.labelAutoDelete.Size = new System.Drawing.Size(136, 21);
            this.labelAutoDelete.TabIndex = 4;
            this.labelAutoDelete.Text = "是否删除重复";
            // 
            // checkBoxAutoDelete
            // 
            this.checkBoxAutoDelete.AutoSize = true;
            this.checkBoxAutoDelete.Location = new System.Drawing.Point(217, 122);
            this.checkBoxAutoDelete.Name = "checkBoxAutoDelete";
            this.checkBoxAutoDelete.Size = new System.Drawing.Size(22, 21);
            this.checkBoxAutoDelete.TabIndex = 5;
            this.checkBoxAutoDelete.UseVisualStyleBackColor = true;
            // 
            // listBoxCmpAttr
            // 
            this.listBoxCmpAttr.FormattingEnabled = true;
            this.listBoxCmpAttr.ItemHeight = 21;
            this.listBoxCmpAttr.Location = new System.Drawing.Point(217, 217);
            this.listBoxCmpAttr.Name = "listBoxCmpAttr";
            this.listBoxCmpAttr.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.listBoxCmpAttr.Size = new System.Drawing.Size(216, 193);
            this.listBoxCmpAttr.TabIndex = 6;
            // 
            // labelCmpAttr
            // 
            this.labelCmpAttr.AutoSize = true;
            this.labelCmpAttr.Location = new System.Drawing.Point(43, 217);
            this.labelCmpAttr.Name = "labelCmpAttr";
            this.labelCmpAttr.Size = new System.Drawing.Size(136, 21);
            this.labelCmpAttr.TabIndex = 7;
            this.labelCmpAttr.Text = "选择比较属性";
            // 
            // labelDupNumberExp
            // 
            this.labelDupNumberExp.AutoSize = true;
            this.labelDupNumberExp.Font = new System.Drawing.Font("宋体", 6.428572F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelDupNumberExp.Location = new System.Drawing.Point(217, 79);
            this.labelDupNumberExp.Name = "labelDupNumberExp";
            this.labelDupNumberExp.Size = new System.Drawing.Size(216, 16);
            this.labelDupNumberExp.TabIndex = 8;
            this.labelDupNumberExp.Text = "(如果设置为-1表示检测所有)";
            // 
            // labelIgnoreMidPoint
            // 
            this.labelIgnoreMidPoint.AutoSize = true;
            this.labelIgnoreMidPoint.Location = new System.Drawing.Point(45, 181);
            this.labelIgnoreMidPoint.Name = "labelIgnoreMidPoint";
            this.labelIgnoreMidPoint.Size = new System.Drawing.Size(136, 21);
            this.labelIgnoreMidPoint.TabIndex = 9;
            this.labelIgnoreMidPoint.Text = "忽略线中间点";
            // 
            // checkBoxIgnoreMidPoint
            // 
            this.checkBoxIgnoreMidPoint.AutoSize = true;
            this.checkBoxIgnoreMidPoint.Location = new System.Drawing.Point(217, 181);
            this.checkBoxIgnoreMidPoint.Name = "checkBoxIgnoreMidPoint";
            this.checkBoxIgnoreMidPoint.Size = new System.Drawing.Size(22, 21);
            this.checkBoxIgnoreMidPoint.TabIndex = 10;
            this.checkBoxIgnoreMidPoint.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(28, 163);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(447, 266);
            this.panel1.TabIndex = 11;
            // 
            // DupCheckOptionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 523);
            this.Controls.Add(this.checkBoxIgnoreMidPoint);
            this.Controls.Add(this.labelIgnoreMidPoint);
            this.Controls.Add(this.labelDupNumberExp);
            this.Controls.Add(this.labelCmpAttr);
            this.Controls.Add(this.listBoxCmpAttr);
            this.Controls.Add(this.checkBoxAutoDelete);
            this.Controls.Add(this.labelAutoDelete);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxDupNumber);
            this.Controls.Add(this.labelDupNumber);
            this.Controls.Add(this.panel1);
            this.Name = "DupCheckOptionForm";
            this.Text = "判断重复元素选项";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label labelDupNumber;
        private TextBox textBoxDupNumber;
        private Button buttonOk;
        private Button buttonCancel;
        private Label labelAutoDelete;
        private CheckBox checkBoxAutoDelete;
        private ListBox listBoxCmpAttr;
        private Label labelCmpAttr;
        private Label labelDupNumberExp;
        private Label labelIgnoreMidPoint;
        private CheckBox checkBoxIgnoreMidPoint;
        private Panel panel1;
    }
}
