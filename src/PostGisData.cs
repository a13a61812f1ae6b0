/*
 * Browses the tables of one PostGIS database. On load, the table names go into the combo box and
 * the first one is selected, which loads it. Each selection opens a new connection and has the
 * server build a SELECT for that table, with geometry and geography columns turned into WKT. The
 * SELECT then runs with every column read as text, and the result is bound to the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Npgsql;

namespace AlbeTro.PostGIS
{
    /// <summary>
    /// 数据库详细信息：列出数据库中的表，显示所选表的数据。密码取自设置（AlbeTroGlobal.PostGisPwd）。
    /// </summary>
    public class PostGisData : Form
    {
        private Label lblTable;
        private ComboBox cbxTable;
        private DataGridView dataGridView;
        private Button btnClose;
        private string connString;

        public PostGisData(string server, string port, string user, string database)
        {
            InitializeComponent();
            this.Text = "数据库详细信息 [" + server + "]" + database;
            // The password is read from the settings once, at construction.
            connString = "User ID=" + user + ";Password=" + AlbeTroGlobal.PostGisPwd + ";Server=" + server
                + ";Port=" + port + ";Database=" + database + ";";
        }

        private void PostGisData_Load(object sender, EventArgs e)
        {
            IList<string> tables;
            using (Pg2ShpForm pg2shp = new Pg2ShpForm(string.Empty))
            {
                tables = pg2shp.GetTableNames(connString);
            }
            // A null list means the table query failed, and the combo box stays empty.
            if (tables == null)
            {
                MsgBox.Show("无法连接到数据库!", Msg.Error);
                return;
            }
            foreach (string table in tables)
                cbxTable.Items.Add(table);
            // Setting SelectedIndex raises SelectedIndexChanged, which loads the first table.
            if (cbxTable.Items.Count > 0)
                cbxTable.SelectedIndex = 0;
        }

        private void cbxTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                DataTable dataTable = new DataTable();
                using (NpgsqlConnection conn = new NpgsqlConnection(connString))
                {
                    conn.Open();
                    // The select list is built by the server: geometry columns as WKT.
                    string listSql = "select 'select ' || string_agg(case when udt_name in ('geometry', 'geography')"
                        + " then format('ST_AsText(%1$I) as %1$I', column_name) else format('%I', column_name) end, ', ' order by ordinal_position)"
                        + " || format(' from public.%I', @table) from information_schema.columns where table_schema = 'public' and table_name = @table";
                    // For a table roads with columns id and geom, the generated text is "select
                    // id, ST_AsText(geom) as geom from public.roads". If no columns match,
                    // string_agg yields null and so does the whole string.
                    string sql;
                    using (NpgsqlCommand command = new NpgsqlCommand(listSql, conn))
                    {
                        // The table name is passed as a parameter and quoted as an identifier by
                        // format's %I.
                        command.Parameters.AddWithValue("table", cbxTable.SelectedItem.ToString());
                        sql = (string)command.ExecuteScalar();
                    }
                    using (NpgsqlCommand command = new NpgsqlCommand(sql, conn))
                    using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                    {
                        // Every value is read as text, so columns of any type can be shown.
                        command.AllResultTypesAreUnknown = true;
                        adapter.Fill(dataTable);
                    }
                }
                // The DataTable is already filled and stays usable after the connection is
                // disposed.
                dataGridView.DataSource = dataTable;
            }
            catch (Exception ex)
            {
                // On error the grid keeps whatever it showed before.
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void InitializeComponent()
        {
            this.lblTable = new Label();
            this.cbxTable = new ComboBox();
            this.dataGridView = new DataGridView();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.lblTable.AutoSize = true;
            this.lblTable.Location = new Point(12, 16);
            this.lblTable.Text = "PostGIS 表:";

            this.cbxTable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxTable.Location = new Point(100, 12);
            this.cbxTable.Size = new Size(200, 21);
            this.cbxTable.SelectedIndexChanged += new EventHandler(this.cbxTable_SelectedIndexChanged);

            this.dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView.Location = new Point(12, 44);
            this.dataGridView.Size = new Size(600, 350);
            this.dataGridView.ReadOnly = true;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;

            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Location = new Point(537, 404);
            this.btnClose.Size = new Size(75, 26);
            this.btnClose.Text = "关闭";

            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(624, 442);
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.cbxTable);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.btnClose);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.PostGisData_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
