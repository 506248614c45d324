/*
 * Shows a read-only, scrolling license text from the string table, with an OK button that only
 * closes the form.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion Using directives

namespace CameraMouse.UserInterface
{
    /// <summary>
    /// This is a class to show the end user license
    /// agreement.
    /// </summary>
    public class EulaDialog : Form
    {
        private IContainer components;

        private TextBox licenseTextBox;

        private Button okButton;
        private Label titleLabel;

        /// <summary>
        /// Field initializers run before the constructor body, so both texts are ready when it
        /// fills the box.
        /// </summary>
        private string _licenseText = global::A.StringTable.Get(10664);
        string _additionalText = global::A.StringTable.Get(18124);

        public EulaDialog()
        {
            this.InitializeComponent();

            licenseTextBox.Text = _licenseText;
            // The shown text is the license, then a further string-table entry, then the
            // additional text, joined in that order.
            licenseTextBox.Text += (global::A.StringTable.Get(19674) + _additionalText);
        }

        /// <summary>
        /// Close the form since user has accepted
        /// the terms of EULA.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the title, license box and OK button, and wires OK to OnOkClick.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EulaDialog));
            licenseTextBox = new System.Windows.Forms.TextBox();
            okButton = new System.Windows.Forms.Button();
            titleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            licenseTextBox.Font = new System.Drawing.Font(global::A.StringTable.Get(21), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            licenseTextBox.Location = new System.Drawing.Point(12, 35);
            licenseTextBox.Multiline = true;
            licenseTextBox.Name = global::A.StringTable.Get(10031);
            licenseTextBox.ReadOnly = true;
            licenseTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            licenseTextBox.Size = new System.Drawing.Size(360, 372);
            licenseTextBox.TabIndex = 0;
            licenseTextBox.TabStop = false;
            okButton.Location = new System.Drawing.Point(155, 422);
            okButton.Name = global::A.StringTable.Get(9027);
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Text = global::A.StringTable.Get(9038);
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OnOkClick;
            titleLabel.AutoSize = true;
            titleLabel.Font = new System.Drawing.Font(global::A.StringTable.Get(21), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            titleLabel.Location = new System.Drawing.Point(17, 9);
            titleLabel.Name = global::A.StringTable.Get(10480);
            titleLabel.Size = new System.Drawing.Size(352, 16);
            titleLabel.TabIndex = 2;
            titleLabel.Text = global::A.StringTable.Get(10493);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(384, 462);
            this.Controls.Add(titleLabel);
            this.Controls.Add(okButton);
            this.Controls.Add(licenseTextBox);
            Icon = (System.Drawing.Icon)resources.GetObject(global::A.StringTable.Get(473));
            this.Name = global::A.StringTable.Get(10598);
            this.Text = global::A.StringTable.Get(10619);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
