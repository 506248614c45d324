namespace CameraMouse.UserInterface
{
    partial class CamCfgDescriptionsFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstVwAvailableCfgs = new System.Windows.Forms.ListView();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstVwAvailableCfgs
            // 
            this.lstVwAvailableCfgs.BackColor = System.Drawing.SystemColors.Control;
            this.lstVwAvailableCfgs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstVwAvailableCfgs.Location = new System.Drawing.Point(7, 3);
            this.lstVwAvailableCfgs.MultiSelect = false;
            this.lstVwAvailableCfgs.Name = "lstVwAvailableCfgs";
            this.lstVwAvailableCfgs.Size = new System.Drawing.Size(331, 317);
            this.lstVwAvailableCfgs.TabIndex = 0;
            this.lstVwAvailableCfgs.UseCompatibleStateImageBehavior = false;
            this.lstVwAvailableCfgs.View = System.Windows.Forms.View.List;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(135, 328);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "Done";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // CamCfgDescriptionsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(345, 359);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.lstVwAvailableCfgs);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CamCfgDescriptionsFrm";
            this.Text = "Alternate Available Camera Resolutions";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView lstVwAvailableCfgs;
        private System.Windows.Forms.Button okButton;
    }
}
