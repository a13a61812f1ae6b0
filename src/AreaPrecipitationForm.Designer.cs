namespace AlbeTro
{
	partial class AreaPrecipitationForm
	{
		private System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.areaLabel = new System.Windows.Forms.Label();
			this.txtArea = new System.Windows.Forms.TextBox();
			this.areaFileButton = new System.Windows.Forms.Button();
			this.pointFileButton = new System.Windows.Forms.Button();
			this.txtPoint = new System.Windows.Forms.TextBox();
			this.pointLabel = new System.Windows.Forms.Label();
			this.outputRichTextBox = new System.Windows.Forms.RichTextBox();
			this.calculateButton = new System.Windows.Forms.Button();
			this.pointRichTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnCancel.Location = new System.Drawing.Point(797, 627);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 28);
			this.btnCancel.TabIndex = 24;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnOK.Location = new System.Drawing.Point(716, 627);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 28);
			this.btnOK.TabIndex = 23;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// areaLabel
			// 
			this.areaLabel.AutoSize = true;
			this.areaLabel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.areaLabel.Location = new System.Drawing.Point(12, 14);
			this.areaLabel.Name = "areaLabel";
			this.areaLabel.Size = new System.Drawing.Size(112, 14);
			this.areaLabel.TabIndex = 25;
			this.areaLabel.Text = "流域面数据文件:";
			// 
			// txtArea
			// 
			this.txtArea.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.txtArea.Location = new System.Drawing.Point(135, 10);
			this.txtArea.Name = "txtArea";
			this.txtArea.Size = new System.Drawing.Size(656, 23);
			this.txtArea.TabIndex = 26;
			// 
			// areaFileButton
			// 
			this.areaFileButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.areaFileButton.Location = new System.Drawing.Point(797, 9);
			this.areaFileButton.Name = "areaFileButton";
			this.areaFileButton.Size = new System.Drawing.Size(75, 25);
			this.areaFileButton.TabIndex = 27;
			this.areaFileButton.Text = "...";
			this.areaFileButton.UseVisualStyleBackColor = true;
			this.areaFileButton.Click += new System.EventHandler(this.areaButton_Click);
			// 
			// pointFileButton
			// 
			this.pointFileButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.pointFileButton.Location = new System.Drawing.Point(797, 37);
			this.pointFileButton.Name = "pointFileButton";
			this.pointFileButton.Size = new System.Drawing.Size(75, 25);
			this.pointFileButton.TabIndex = 30;
			this.pointFileButton.Text = "...";
			this.pointFileButton.UseVisualStyleBackColor = true;
			this.pointFileButton.Click += new System.EventHandler(this.pointFileButton_Click);
			// 
			// txtPoint
			// 
			this.txtPoint.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.txtPoint.Location = new System.Drawing.Point(135, 38);
			this.txtPoint.Name = "txtPoint";
			this.txtPoint.Size = new System.Drawing.Size(656, 23);
			this.txtPoint.TabIndex = 29;
			// 
			// pointLabel
			// 
			this.pointLabel.AutoSize = true;
			this.pointLabel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.pointLabel.Location = new System.Drawing.Point(12, 41);
			this.pointLabel.Name = "pointLabel";
			this.pointLabel.Size = new System.Drawing.Size(126, 14);
			this.pointLabel.TabIndex = 28;
			this.pointLabel.Text = "降雨量点数据文件:";
			// 
			// outputRichTextBox
			// 
			this.outputRichTextBox.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.outputRichTextBox.Location = new System.Drawing.Point(12, 309);
			this.outputRichTextBox.Name = "outputRichTextBox";
			this.outputRichTextBox.Size = new System.Drawing.Size(860, 311);
			this.outputRichTextBox.TabIndex = 31;
			this.outputRichTextBox.Text = "";
			this.outputRichTextBox.WordWrap = false;
			// 
			// calculateButton
			// 
			this.calculateButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.calculateButton.Location = new System.Drawing.Point(715, 276);
			this.calculateButton.Name = "calculateButton";
			this.calculateButton.Size = new System.Drawing.Size(157, 28);
			this.calculateButton.TabIndex = 32;
			this.calculateButton.Text = "面雨量计算";
			this.calculateButton.UseVisualStyleBackColor = true;
			this.calculateButton.Click += new System.EventHandler(this.calculateButton_Click);
			// 
			// pointRichTextBox
			// 
			this.pointRichTextBox.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.pointRichTextBox.Location = new System.Drawing.Point(12, 69);
			this.pointRichTextBox.Name = "pointRichTextBox";
			this.pointRichTextBox.Size = new System.Drawing.Size(860, 202);
			this.pointRichTextBox.TabIndex = 33;
			this.pointRichTextBox.Text = "";
			// 
			// AreaPrecipitationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(884, 661);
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
			this.Name = "AreaPrecipitationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "泰森多边形法计算面平均降雨量";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label areaLabel;
		private System.Windows.Forms.TextBox txtArea;
		private System.Windows.Forms.Button areaFileButton;
		private System.Windows.Forms.Button pointFileButton;
		private System.Windows.Forms.TextBox txtPoint;
		private System.Windows.Forms.Label pointLabel;
		private System.Windows.Forms.RichTextBox outputRichTextBox;
		private System.Windows.Forms.Button calculateButton;
		private System.Windows.Forms.RichTextBox pointRichTextBox;
	}
}
