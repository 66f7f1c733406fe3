namespace pH3_AIT_Extension
{
    partial class Form1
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.lbl_progressBar = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.progressBar.Location = new System.Drawing.Point(12, 26);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(392, 23);
            this.progressBar.TabIndex = 0;
            // 
            // lbl_progressBar
            // 
            this.lbl_progressBar.AutoSize = true;
            this.lbl_progressBar.Location = new System.Drawing.Point(12, 9);
            this.lbl_progressBar.Name = "lbl_progressBar";
            this.lbl_progressBar.Size = new System.Drawing.Size(72, 13);
            this.lbl_progressBar.TabIndex = 1;
            this.lbl_progressBar.Text = "Parsing files...";
            this.lbl_progressBar.Click += new System.EventHandler(this.lbl_progressBar_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 61);
            this.Controls.Add(this.lbl_progressBar);
            this.Controls.Add(this.progressBar);
            this.Name = "Form1";
            this.Text = "pH3 - publishing Help 3";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBar;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label lbl_progressBar;
    }
}
