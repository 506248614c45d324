using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using CameraMouse.Properties;
using CameraMouse.Settings;

namespace CameraMouse.UserInterface
{
    /// <summary>
    /// The main window: shows the camera's frames and follows the track point on them.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Signature of CamCfgDescriptionsFrm.SourceChanged; MainForm answers it by reopening the
        /// camera.
        /// </summary>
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

        /// <summary>
        /// Internal because the tests drive the tracker and the detector directly.
        /// </summary>
        internal FeatureTracker featureTracker;
        internal FeatureDetector featureDetector;

        // the newest frame, in the camera's buffer
        private IntPtr newestFrame = IntPtr.Zero;

        // seconds left before the feature is looked for
        private int countdown;

        public MainForm()
        {
            this.InitializeComponent();

            this.CurrentConfig = new Config();
            this.CurrentImageSize = ParseConfiguration(this.CurrentConfig.CameraSettings);
            // the tracker sizes its images from CurrentConfig and CurrentImageSize
            this.featureTracker = new FeatureTracker(this);
            this.featureDetector = new FeatureDetector();

            // Setting Checked raises CheckedChanged, which writes the same value back to
            // CurrentConfig. For findAgain the handler only counts when Camera is set, and it is
            // still null here, so no count starts before the camera opens.
            this.flipMenuItem.Checked = this.CurrentConfig.RevHoriz;
            this.findAgainMenuItem.Checked = this.CurrentConfig.Run_54321_OnLossOfTrackPoint;

            // With no remembered camera, the first listed one is taken. With none listed, Moniker
            // stays null.
            if (this.CurrentConfig.Moniker == null)
            {
                List<global::A.CameraEnumerator.CameraInfo> cameras = global::A.CameraEnumerator.ListCameras();
                if (cameras.Count > 0)
                    this.CurrentConfig.Moniker = cameras[0].Moniker;
            }

            // Without a camera the frame timer is never started, so frameTimer_Tick, which reads
            // Camera, never runs.
            if (this.CurrentConfig.Moniker == null)
                this.SetMessage(Strings.MessageNoCamera);
            else
                this.OpenCamera(this.CurrentConfig.Moniker);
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
            // painted now: under Mono the frames' repaints would keep it waiting
            this.statusStrip.Update();
        }

        private static System.Drawing.Size ParseConfiguration(string configuration)
        {
            // Expects "WIDTHxHEIGHT", e.g. "640x480" gives Size(640, 480). A missing part throws
            // IndexOutOfRangeException; a non-number throws FormatException.
            string[] parts = configuration.Split('x');
            return new System.Drawing.Size(int.Parse(parts[0]), int.Parse(parts[1]));
        }

        /// <summary>
        /// Opens the camera at CurrentConfig.CameraSettings and starts the frame loop.
        /// </summary>
        private void OpenCamera(string moniker)
        {
            // The timer restarts only after the new Camera is built, so if that constructor
            // throws, no tick reaches the disposed camera.
            this.frameTimer.Stop();
            if (this.Camera != null)
                this.Camera.Dispose();
            // The old pointer led into the disposed camera's buffer. Zero makes countTimer_Tick
            // count again instead of detecting on it.
            this.newestFrame = IntPtr.Zero;

            this.Camera = new Camera(moniker, this.CurrentConfig.CameraSettings);
            // The moniker is recorded only once the camera has opened.
            this.CurrentConfig.Moniker = moniker;
            this.frameTimer.Start();
            this.StartCount();
        }

        private void frameTimer_Tick(object sender, EventArgs e)
        {
            // Every 66 ms, about 15 frames a second. The frame is mirrored in place first, so the
            // tracker and the shown picture see the same image.
            int w = this.Camera.FrameSize.Width;
            int h = this.Camera.FrameSize.Height;
            IntPtr frame = this.Camera.NextFrame();

            this.featureTracker.ImageFlipping(frame, w, h);
            // A lost track point starts the 5-4-3-2-1 count.
            if (!this.featureTracker.ProcessNewImage(frame, w, h))
                this.StartCount();
            this.newestFrame = frame;

            Bitmap shown = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            BitmapData data = shown.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // Frame rows are packed at w * 3 bytes, while bitmap rows are Stride bytes, padded to
            // a multiple of 4. That is why it copies row by row: for w = 5 a frame row is 15 bytes
            // and Stride is 16.
            byte[] row = new byte[w * 3];
            for (int y = 0; y < h; y++)
            {
                // Offsets are computed in long so large frames cannot overflow int.
                Marshal.Copy(new IntPtr(frame.ToInt64() + (long) y * w * 3), row, 0, row.Length);
                Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long) y * data.Stride), row.Length);
            }
            shown.UnlockBits(data);
            if (this.featureTracker.ValidTrackPoint)
            {
                using (Graphics g = Graphics.FromImage(shown))
                    g.DrawEllipse(Pens.Red, this.featureTracker.TrackPoint.x - 5, this.featureTracker.TrackPoint.y - 5, 10, 10);
            }

            // Every tick makes a new Bitmap, so the previous one is disposed here or they would
            // pile up.
            if (this.pictureBox.Image != null)
                this.pictureBox.Image.Dispose();
            this.pictureBox.Image = shown;
        }

        private void pictureBox_MouseClick(object sender, MouseEventArgs e)
        {
            // The picture box does not scale its image, so a click's pixel is the frame's pixel.
            this.featureTracker.TrackPoint = new OpenCV.CvPoint2D32f(e.X, e.Y);
            this.featureTracker.ValidTrackPoint = true;
            this.countTimer.Stop();
            this.SetMessage("");
        }

        /// <summary>
        /// Counts down 5, 4, 3, 2, 1, a second each, then looks for the feature, while that
        /// option is on and there is no valid track point.
        /// </summary>
        private void StartCount()
        {
            // Repeated losses on every frame must not restart a running count at 5. The count also
            // does nothing while the option is off.
            if (!this.CurrentConfig.Run_54321_OnLossOfTrackPoint || this.countTimer.Enabled)
                return;

            this.countdown = 5;
            this.SetMessage(string.Format(Strings.MessageCount, this.countdown));
            this.countTimer.Start();
        }

        private void countTimer_Tick(object sender, EventArgs e)
        {
            // The count ends if a point was clicked or tracked meanwhile, or if the option was
            // turned off.
            if (this.featureTracker.ValidTrackPoint || !this.CurrentConfig.Run_54321_OnLossOfTrackPoint)
            {
                this.countTimer.Stop();
                return;
            }

            // Ticks show 4, 3, 2, 1; the fifth tick (countdown 0) searches, about five seconds
            // after the start.
            this.countdown--;
            if (this.countdown > 0)
            {
                this.SetMessage(string.Format(Strings.MessageCount, this.countdown));
                return;
            }

            this.countTimer.Stop();
            // With no frame since the camera opened there is nothing to search, so it counts
            // again.
            if (this.newestFrame == IntPtr.Zero)
            {
                this.StartCount();
                return;
            }

            OpenCV.CvImageWrapper img = new OpenCV.CvImageWrapper(this.newestFrame, this.Camera.FrameSize.Width, this.Camera.FrameSize.Height);
            OpenCV.CvPoint2D32f p = new OpenCV.CvPoint2D32f();
            bool found = this.featureDetector.FindEye(img, ref p);
            OpenCV.CvImageWrapper.ReleaseImage(img);

            if (found)
            {
                this.featureTracker.TrackPoint = p;
                this.featureTracker.ValidTrackPoint = true;
                this.SetMessage(Strings.MessageFeatureFound);
            }
            else
            {
                // the message stays a second before the count shows 5 again
                this.SetMessage(Strings.MessageFeatureNotFound);
                this.countdown = 6;
                this.countTimer.Start();
            }
        }

        private void cameraMenuItem_Click(object sender, EventArgs e)
        {
            using (CameraSelector selector = new CameraSelector(global::A.CameraEnumerator.ListCameras(), this.CurrentConfig.Moniker))
            {
                selector.ShowDialog(this);
                // SelectedCamera is "" when nothing was chosen. Choosing the open camera again
                // does not reopen it.
                if (selector.SelectedCamera != "" && selector.SelectedCamera != this.CurrentConfig.Moniker)
                    this.OpenCamera(selector.SelectedCamera);
            }
        }

        private void resolutionMenuItem_Click(object sender, EventArgs e)
        {
            if (this.Camera == null)
            {
                this.SetMessage(Strings.MessageNoCamera);
                return;
            }

            using (CamCfgDescriptionsFrm configurations = new CamCfgDescriptionsFrm(this))
            {
                // The handler lives only as long as this dialog, which is disposed after
                // ShowDialog returns.
                configurations.SourceChanged += new SourceChangedHandler(this.configurations_SourceChanged);
                configurations.ShowDialog(this);
            }
        }

        /// <summary>
        /// Reopens the camera at CurrentConfig.CameraSettings; the tracker takes the new size
        /// from the first frame.
        /// </summary>
        private void configurations_SourceChanged(object sender, SourceChangedEvent e)
        {
            this.OpenCamera(e.Moniker);
        }

        private void licenseMenuItem_Click(object sender, EventArgs e)
        {
            using (EulaDialog eula = new EulaDialog())
                eula.ShowDialog(this);
        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            using (AboutForm about = new AboutForm())
                about.ShowDialog(this);
        }

        /// <summary>
        /// The tracker reads RevHoriz from CurrentConfig when it flips, so the change applies from
        /// the next frame.
        /// </summary>
        private void flipMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.CurrentConfig.RevHoriz = this.flipMenuItem.Checked;
        }

        private void findAgainMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.CurrentConfig.Run_54321_OnLossOfTrackPoint = this.findAgainMenuItem.Checked;
            // Turning the option on while no point is held starts the count at once. Without a
            // camera there is no frame to search.
            if (this.Camera != null && !this.featureTracker.ValidTrackPoint)
                this.StartCount();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Timers stop before the tracker and camera are disposed, so no tick reaches them.
            this.frameTimer.Stop();
            this.countTimer.Stop();
            this.featureTracker.Dispose();
            if (this.Camera != null)
                this.Camera.Dispose();
        }
    }
}
