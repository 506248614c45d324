/*
 * Shows a fixed-size About dialog. InitializeComponent builds the layout first, then the
 * constructor fills the labels from the executing assembly's attributes, which it reads by
 * reflection. It also builds a long description text, marks clickable character ranges in it, and
 * wires two click handlers. Each handler opens a link only when the link's data begins with
 * "http". Dispose releases the designer container before the base form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

namespace CameraMouse
{
    //-----  class  AboutForm  -----
    internal class AboutForm : Form
    {
        private IContainer components;
        private Panel contentPanel;
        private Button okButton;
        private LinkLabel descriptionLinkLabel;
        private Label versionLabel;
        private Label productNameLabel;
        private Label companyNameLabel;
        private Label copyrightLabel;
        private LinkLabel readMeLinkLabel;
        private Label versionTitleLabel;
        private PictureBox logoPictureBox;

        /// <summary>
        /// Returns the first AssemblyTitleAttribute's title. If the attribute is absent or its
        /// title is empty, it returns the file name part of the assembly's code base without the
        /// extension.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
        		{
                	AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                	if (titleAttribute.Title != "")
                	{
                    	return titleAttribute.Title;
                	}
            	}
            return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        public AboutForm()
        {
            this.InitializeComponent();
            // The window title uses Application.ProductName, while the label below uses the
            // AssemblyProduct attribute.
            this.Text = "About " + Application.ProductName;
            this.productNameLabel.Text = this.AssemblyProduct;
            this.versionLabel.Text = string.Format("Version {0}", this.AssemblyVersion);
            this.copyrightLabel.Text = this.AssemblyCopyright;
            this.companyNameLabel.Text = this.AssemblyCompany;
            // The description is built in three appends. The link ranges added below are character
            // offsets into this final text, so any edit to the leading sentences shifts which
            // characters become clickable.
            this.descriptionLinkLabel.Text = Application.ProductName + " version " + this.AssemblyVersion + " has a GUI interface that allows you to:\r\nconfigure camera settings, \r\nmonitor motion, and \r\nperform other program configurations.\r\nTo exit the Camera Mouse program right click on\r\nicon in system tray.\r\n\r\nSee the file startup_instructions.txt for instructions\r\non how to start Camera Mouse. You can do this by\r\ndouble clicking on the startup_instructions file to\r\nopen this file in notepad.\r\n";
            this.descriptionLinkLabel.Text += "For more information about a signed version of the program and for a full description of all of the toot menus, see " + this.AssemblyDescription;
            this.descriptionLinkLabel.Text += this.AssemblyCopyright + "http://www.facepointer.example.\r\n";
            // Links.Add takes start, length and data. The data, not the visible characters, is
            // what the click handler receives and opens.
            this.descriptionLinkLabel.Links.Add(42, 15, "http://www.facepointer.example");
            this.descriptionLinkLabel.Links.Add(62, 18, "http://www.facepointer.example");
            // The handler is attached after the ranges exist, so every click delivers one of these
            // link objects.
            this.descriptionLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.DescriptionLinkClicked);
            this.readMeLinkLabel.Text = "See ReadMe.txt for a description of the folder structure and an overview of the Camera Mouse source code.";
            // Offset 4 with length 10 spans "ReadMe.txt" in that text; the link data does not
            // start with "http", so the click handler does not open it.
            this.readMeLinkLabel.Links.Add(4, 10, "ReadMe.txt");
            this.readMeLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.ReadMeLinkClicked);
            this.versionTitleLabel.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
        }

        private void ReadMeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The "as" cast yields null for non-string data, and the null check then skips it
            // rather than throwing.
            string text = e.Link.LinkData as string;
            if (text != null)
            {
                if (text.StartsWith("http"))
                {
                    Process.Start(text);
                }
            }
        }

        private void DescriptionLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // the link data holds the address to open
            string text = (string)e.Link.LinkData;
            // Null data is skipped, and data not starting with "http" is ignored, so only web
            // addresses reach Process.Start.
            if (text != null)
            {
                if (text.StartsWith("http")){
                    System.Diagnostics.Process.Start(text);
                }
            }
        }

        /// <summary>
        /// The designer container is disposed only on an explicit Dispose call, and the base form
        /// always runs afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the controls are placed and resumed at the end, so positions
        /// apply in one pass. The labels sit inside contentPanel below the logo. okButton carries
        /// DialogResult.Cancel, so clicking it closes the dialog when it is shown modally.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));
            this.contentPanel = new Panel();
            this.versionTitleLabel = new Label();
            this.readMeLinkLabel = new LinkLabel();
            this.okButton = new Button();
            this.descriptionLinkLabel = new LinkLabel();
            this.versionLabel = new Label();
            this.productNameLabel = new Label();
            this.companyNameLabel = new Label();
            this.copyrightLabel = new Label();
            this.logoPictureBox = new PictureBox();
            this.contentPanel.SuspendLayout();
            ((ISupportInitialize)this.logoPictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.Controls.Add(this.versionTitleLabel);
            this.contentPanel.Controls.Add(this.readMeLinkLabel);
            this.contentPanel.Controls.Add(this.okButton);
            this.contentPanel.Controls.Add(this.descriptionLinkLabel);
            this.contentPanel.Controls.Add(this.versionLabel);
            this.contentPanel.Controls.Add(this.productNameLabel);
            this.contentPanel.Controls.Add(this.companyNameLabel);
            this.contentPanel.Controls.Add(this.copyrightLabel);
            this.contentPanel.Location = new Point(12, 106);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new Size(360, 334);
            this.contentPanel.TabIndex = 27;
            // 
            // versionTitleLabel
            // 
            this.versionTitleLabel.AutoSize = true;
            this.versionTitleLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.versionTitleLabel.Location = new Point(14, 282);
            this.versionTitleLabel.Name = "versionTitleLabel";
            this.versionTitleLabel.Size = new Size(131, 20);
            this.versionTitleLabel.TabIndex = 35;
            this.versionTitleLabel.Text = "Version";
            // 
            // readMeLinkLabel
            // 
            this.readMeLinkLabel.Anchor = AnchorStyles.None;
            this.readMeLinkLabel.Location = new Point(28, 189);
            this.readMeLinkLabel.Name = "readMeLinkLabel";
            this.readMeLinkLabel.Size = new Size(301, 30);
            this.readMeLinkLabel.TabIndex = 34;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.Cancel;
            this.okButton.Location = new Point(283, 310);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 33;
            this.okButton.Text = "&OK";
            // 
            // descriptionLinkLabel
            // 
            this.descriptionLinkLabel.Anchor = AnchorStyles.None;
            this.descriptionLinkLabel.Location = new Point(28, 64);
            this.descriptionLinkLabel.Name = "descriptionLinkLabel";
            this.descriptionLinkLabel.Size = new Size(301, 129);
            this.descriptionLinkLabel.TabIndex = 32;
            // 
            // versionLabel
            // 
            this.versionLabel.Anchor = AnchorStyles.None;
            this.versionLabel.Location = new Point(115, 38);
            this.versionLabel.Margin = new Padding(6, 0, 3, 0);
            this.versionLabel.MaximumSize = new Size(0, 17);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new Size(245, 17);
            this.versionLabel.TabIndex = 30;
            this.versionLabel.Text = "Version";
            this.versionLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // productNameLabel
            // 
            this.productNameLabel.Anchor = AnchorStyles.None;
            this.productNameLabel.Location = new Point(115, 12);
            this.productNameLabel.Margin = new Padding(6, 0, 3, 0);
            this.productNameLabel.MaximumSize = new Size(0, 17);
            this.productNameLabel.Name = "productNameLabel";
            this.productNameLabel.Size = new Size(245, 17);
            this.productNameLabel.TabIndex = 28;
            this.productNameLabel.Text = "Product Name";
            this.productNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // companyNameLabel
            // 
            this.companyNameLabel.Anchor = AnchorStyles.None;
            this.companyNameLabel.Location = new Point(115, 99);
            this.companyNameLabel.Margin = new Padding(6, 0, 3, 0);
            this.companyNameLabel.MaximumSize = new Size(0, 17);
            this.companyNameLabel.Name = "companyNameLabel";
            this.companyNameLabel.Size = new Size(245, 17);
            this.companyNameLabel.TabIndex = 31;
            this.companyNameLabel.Text = "Company Name";
            this.companyNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.Anchor = AnchorStyles.None;
            this.copyrightLabel.Location = new Point(115, 68);
            this.copyrightLabel.Margin = new Padding(6, 0, 3, 0);
            this.copyrightLabel.MaximumSize = new Size(0, 17);
            this.copyrightLabel.Name = "copyrightLabel";
            this.copyrightLabel.Size = new Size(245, 17);
            this.copyrightLabel.TabIndex = 29;
            this.copyrightLabel.Text = "Copyright";
            this.copyrightLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Image = (Image)resources.GetObject("logoPictureBox.Image");
            this.logoPictureBox.InitialImage = (Image)resources.GetObject("logoPictureBox.InitialImage");
            this.logoPictureBox.Location = new Point(40, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new Size(301, 82);
            this.logoPictureBox.TabIndex = 28;
            this.logoPictureBox.TabStop = false;
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(384, 462);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.contentPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.Padding = new Padding(9);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            ((ISupportInitialize)this.logoPictureBox).EndInit();
            this.ResumeLayout(false);
        }
    }

}
