using System;
using System.Windows.Forms;

using CameraMouse.Settings;

namespace CameraMouse.UserInterface
{
    /// <summary>
    /// The main window: shows the camera's frames and follows the track point on them.
    /// </summary>
    public partial class MainForm : Form
    {
        public delegate void SourceChangedHandler(object sender, SourceChangedEvent e);

        /// <summary>
        /// Tells that another camera source, or the same one at another configuration, is wanted.
        /// </summary>
        public class SourceChangedEvent : EventArgs
        {
            public string Moniker;

            public SourceChangedEvent(string moniker)
            {
                this.Moniker = moniker;
            }
        }

        internal FeatureTracker featureTracker;
        internal FeatureDetector featureDetector;

        public MainForm()
        {
            this.InitializeComponent();

            this.CurrentConfig = new Config();
            this.CurrentImageSize = ParseConfiguration(this.CurrentConfig.CameraSettings);
            // the tracker sizes its images from CurrentConfig and CurrentImageSize
            this.featureTracker = new FeatureTracker(this);
            this.featureDetector = new FeatureDetector();
        }

        public System.Drawing.Size CurrentImageSize { get; set; }

        public Config CurrentConfig { get; set; }

        public Camera Camera { get; set; }

        /// <summary>
        /// Shows the text in the window's status line.
        /// </summary>
        public void SetMessage(string message)
        {
            this.statusLabel.Text = message;
        }

        private static System.Drawing.Size ParseConfiguration(string configuration)
        {
            string[] parts = configuration.Split('x');
            return new System.Drawing.Size(int.Parse(parts[0]), int.Parse(parts[1]));
        }
    }
}
