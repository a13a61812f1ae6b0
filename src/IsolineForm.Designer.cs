namespace AlbeTro
{
    partial class IsolineForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pointRichTextBox = new System.Windows.Forms.RichTextBox();
            this.calculateButton = new System.Windows.Forms.Button();
            this.outputRichTextBox = new System.Windows.Forms.RichTextBox();
            this.pointFileButton = new System.Windows.Forms.Button();
            this.txtPoint = new System.Windows.Forms.TextBox();
            this.pointLabel = new System.Windows.Forms.Label();
            this.areaFileButton = new System.Windows.Forms.Button();
            this.txtArea = new System.Windows.Forms.TextBox();
            this.areaLabel = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtInterpolationRow = new System.Windows.Forms.TextBox();
            this.labelX = new System.Windows.Forms.Label();
            this.txtInterpolationCol = new System.Windows.Forms.TextBox();
            this.labelY = new System.Windows.Forms.Label();
            this.txtRight = new System.Windows.Forms.TextBox();
            this.labelX2 = new System.Windows.Forms.Label();
            this.txtLeft = new System.Windows.Forms.TextBox();
            this.labelX1 = new System.Windows.Forms.Label();
            this.txtDown = new System.Windows.Forms.TextBox();
            this.labelY2 = new System.Windows.Forms.Label();
            this.txtTop = new System.Windows.Forms.TextBox();
            this.labelY1 = new System.Windows.Forms.Label();
            this.txtIsoline = new System.Windows.Forms.TextBox();
            this.labelIsoline = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pointRichTextBox
            // 
            this.pointRichTextBox.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pointRichTextBox.Location = new System.Drawing.Point(10, 244);
            this.pointRichTextBox.Name = "pointRichTextBox";
            this.pointRichTextBox.Size = new System.Drawing.Size(709, 173);
            this.pointRichTextBox.TabIndex = 55;
            this.pointRichTextBox.Text = "";
            // 
            // calculateButton
            // 
            this.calculateButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.calculateButton.Location = new System.Drawing.Point(562, 423);
            this.calculateButton.Name = "calculateButton";
            this.calculateButton.Size = new System.Drawing.Size(157, 26);
            this.calculateButton.TabIndex = 54;
            this.calculateButton.Text = "等值线计算";
            this.calculateButton.UseVisualStyleBackColor = true;
            this.calculateButton.Click += new System.EventHandler(this.calculateButton_Click);
            // 
            // outputRichTextBox
            // 
            this.outputRichTextBox.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.outputRichTextBox.Location = new System.Drawing.Point(12, 455);
            this.outputRichTextBox.Name = "outputRichTextBox";
            this.outputRichTextBox.Size = new System.Drawing.Size(707, 117);
            this.outputRichTextBox.TabIndex = 53;
            this.outputRichTextBox.Text = "";
            // 
            // pointFileButton
            // 
            this.pointFileButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pointFileButton.Location = new System.Drawing.Point(644, 37);
            this.pointFileButton.Name = "pointFileButton";
            this.pointFileButton.Size = new System.Drawing.Size(75, 23);
            this.pointFileButton.TabIndex = 52;
            this.pointFileButton.Text = "...";
            this.pointFileButton.UseVisualStyleBackColor = true;
            this.pointFileButton.Click += new System.EventHandler(this.pointFileButton_Click);
            // 
            // txtPoint
            // 
            this.txtPoint.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPoint.Location = new System.Drawing.Point(135, 38);
            this.txtPoint.Name = "txtPoint";
            this.txtPoint.Size = new System.Drawing.Size(502, 23);
            this.txtPoint.TabIndex = 51;
            // 
            // pointLabel
            // 
            this.pointLabel.AutoSize = true;
            this.pointLabel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pointLabel.Location = new System.Drawing.Point(12, 41);
            this.pointLabel.Name = "pointLabel";
            this.pointLabel.Size = new System.Drawing.Size(112, 14);
            this.pointLabel.TabIndex = 50;
            this.pointLabel.Text = "离散点数据文件:";
            // 
            // areaFileButton
            // 
            this.areaFileButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.areaFileButton.Location = new System.Drawing.Point(644, 8);
            this.areaFileButton.Name = "areaFileButton";
            this.areaFileButton.Size = new System.Drawing.Size(75, 23);
            this.areaFileButton.TabIndex = 49;
            this.areaFileButton.Text = "...";
            this.areaFileButton.UseVisualStyleBackColor = true;
            this.areaFileButton.Click += new System.EventHandler(this.areaFileButton_Click);
            // 
            // txtArea
            // 
            this.txtArea.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtArea.Location = new System.Drawing.Point(135, 9);
            this.txtArea.Name = "txtArea";
            this.txtArea.Size = new System.Drawing.Size(502, 23);
            this.txtArea.TabIndex = 48;
            // 
            // areaLabel
            // 
            this.areaLabel.AutoSize = true;
            this.areaLabel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.areaLabel.Location = new System.Drawing.Point(12, 13);
            this.areaLabel.Name = "areaLabel";
            this.areaLabel.Size = new System.Drawing.Size(112, 14);
            this.areaLabel.TabIndex = 47;
            this.areaLabel.Text = "流域面数据文件:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCancel.Location = new System.Drawing.Point(644, 579);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 46;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOK.Location = new System.Drawing.Point(561, 579);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 45;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtInterpolationRow
            // 
            this.txtInterpolationRow.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtInterpolationRow.Location = new System.Drawing.Point(135, 67);
            this.txtInterpolationRow.Name = "txtInterpolationRow";
            this.txtInterpolationRow.Size = new System.Drawing.Size(150, 23);
            this.txtInterpolationRow.TabIndex = 57;
            this.txtInterpolationRow.Text = "100";
            // 
            // labelX
            // 
            this.labelX.AutoSize = true;
            this.labelX.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelX.Location = new System.Drawing.Point(12, 70);
            this.labelX.Name = "labelX";
            this.labelX.Size = new System.Drawing.Size(91, 14);
            this.labelX.TabIndex = 56;
            this.labelX.Text = "插值列数目X:";
            // 
            // txtInterpolationCol
            // 
            this.txtInterpolationCol.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtInterpolationCol.Location = new System.Drawing.Point(487, 67);
            this.txtInterpolationCol.Name = "txtInterpolationCol";
            this.txtInterpolationCol.Size = new System.Drawing.Size(150, 23);
            this.txtInterpolationCol.TabIndex = 59;
            this.txtInterpolationCol.Text = "100";
            // 
            // labelY
            // 
            this.labelY.AutoSize = true;
            this.labelY.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelY.Location = new System.Drawing.Point(364, 70);
            this.labelY.Name = "labelY";
            this.labelY.Size = new System.Drawing.Size(91, 14);
            this.labelY.TabIndex = 58;
            this.labelY.Text = "插值列数目Y:";
            // 
            // txtRight
            // 
            this.txtRight.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtRight.Location = new System.Drawing.Point(487, 96);
            this.txtRight.Name = "txtRight";
            this.txtRight.Size = new System.Drawing.Size(150, 23);
            this.txtRight.TabIndex = 63;
            this.txtRight.Text = "0";
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            this.labelX2.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelX2.Location = new System.Drawing.Point(364, 99);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(84, 14);
            this.labelX2.TabIndex = 62;
            this.labelX2.Text = "范围右边X2:";
            // 
            // txtLeft
            // 
            this.txtLeft.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtLeft.Location = new System.Drawing.Point(135, 96);
            this.txtLeft.Name = "txtLeft";
            this.txtLeft.Size = new System.Drawing.Size(150, 23);
            this.txtLeft.TabIndex = 61;
            this.txtLeft.Text = "0";
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelX1.Location = new System.Drawing.Point(12, 99);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(84, 14);
            this.labelX1.TabIndex = 60;
            this.labelX1.Text = "范围左边X1:";
            // 
            // txtDown
            // 
            this.txtDown.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtDown.Location = new System.Drawing.Point(487, 125);
            this.txtDown.Name = "txtDown";
            this.txtDown.Size = new System.Drawing.Size(150, 23);
            this.txtDown.TabIndex = 67;
            this.txtDown.Text = "0";
            // 
            // labelY2
            // 
            this.labelY2.AutoSize = true;
            this.labelY2.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelY2.Location = new System.Drawing.Point(364, 128);
            this.labelY2.Name = "labelY2";
            this.labelY2.Size = new System.Drawing.Size(84, 14);
            this.labelY2.TabIndex = 66;
            this.labelY2.Text = "范围下边Y2:";
            // 
            // txtTop
            // 
            this.txtTop.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtTop.Location = new System.Drawing.Point(135, 125);
            this.txtTop.Name = "txtTop";
            this.txtTop.Size = new System.Drawing.Size(150, 23);
            this.txtTop.TabIndex = 65;
            this.txtTop.Text = "0";
            // 
            // labelY1
            // 
            this.labelY1.AutoSize = true;
            this.labelY1.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelY1.Location = new System.Drawing.Point(12, 128);
            this.labelY1.Name = "labelY1";
            this.labelY1.Size = new System.Drawing.Size(84, 14);
            this.labelY1.TabIndex = 64;
            this.labelY1.Text = "范围上边Y1:";
            // 
            // txtIsoline
            // 
            this.txtIsoline.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtIsoline.Location = new System.Drawing.Point(135, 154);
            this.txtIsoline.Multiline = true;
            this.txtIsoline.Name = "txtIsoline";
            this.txtIsoline.Size = new System.Drawing.Size(584, 84);
            this.txtIsoline.TabIndex = 69;
            this.txtIsoline.Text = "-20, -15, -10, -5, 0, 5, 10, 15, 20, 25, 30, 35, 40, 50, 60, 70, 80, 90, 100";
            // 
            // labelIsoline
            // 
            this.labelIsoline.AutoSize = true;
            this.labelIsoline.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelIsoline.Location = new System.Drawing.Point(12, 157);
            this.labelIsoline.Name = "labelIsoline";
            this.labelIsoline.Size = new System.Drawing.Size(84, 14);
            this.labelIsoline.TabIndex = 68;
            this.labelIsoline.Text = "等值线的值:";
            // 
            // IsolineForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(728, 614);
            this.Controls.Add(this.txtIsoline);
            this.Controls.Add(this.labelIsoline);
            this.Controls.Add(this.txtDown);
            this.Controls.Add(this.labelY2);
            this.Controls.Add(this.txtTop);
            this.Controls.Add(this.labelY1);
            this.Controls.Add(this.txtRight);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.txtLeft);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.txtInterpolationCol);
            this.Controls.Add(this.labelY);
            this.Controls.Add(this.txtInterpolationRow);
            this.Controls.Add(this.labelX);
            this.Controls.Add(this.pointRichTextBox);
            this.Controls.Add(this.calculateButton);
            this.Controls.Add(this.outputRichTextBox);
            this.Controls.Add(this.pointFileButton);
            this.Controls.Add(this.txtPoint);
            this.Controls.Add(this.pointLabel);
            this.Controls.Add(this.areaFileButton);
            this.Controls.Add(this.txtArea);
            this.Controls.Add(this.areaLabel);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "IsolineForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "等值线生成";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RichTextBox pointRichTextBox;
        private System.Windows.Forms.Button calculateButton;
        private System.Windows.Forms.RichTextBox outputRichTextBox;
        private System.Windows.Forms.Button pointFileButton;
        private System.Windows.Forms.TextBox txtPoint;
        private System.Windows.Forms.Label pointLabel;
        private System.Windows.Forms.Button areaFileButton;
        private System.Windows.Forms.TextBox txtArea;
        private System.Windows.Forms.Label areaLabel;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtInterpolationRow;
        private System.Windows.Forms.Label labelX;
        private System.Windows.Forms.TextBox txtInterpolationCol;
        private System.Windows.Forms.Label labelY;
        private System.Windows.Forms.TextBox txtRight;
        private System.Windows.Forms.Label labelX2;
        private System.Windows.Forms.TextBox txtLeft;
        private System.Windows.Forms.Label labelX1;
        private System.Windows.Forms.TextBox txtDown;
        private System.Windows.Forms.Label labelY2;
        private System.Windows.Forms.TextBox txtTop;
        private System.Windows.Forms.Label labelY1;
        private System.Windows.Forms.TextBox txtIsoline;
        private System.Windows.Forms.Label labelIsoline;
    }
}
