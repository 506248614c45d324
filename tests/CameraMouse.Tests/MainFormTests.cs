/*
 * Drives a whole MainForm whose camera list comes from an environment variable naming a face
 * picture. Instead of waiting for its timers, the tests invoke their protected OnTick through
 * reflection. One test reopens the camera at 320x240 through the resolution dialog. The other
 * checks that after five count ticks the tracker holds the same point that FindEye finds on the
 * picture directly.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CameraMouse.UserInterface;
using Xunit;

namespace CameraMouse.Tests
{
    public class MainFormTests : IDisposable
    {
        private const string FacePicture = "/usr/share/matplotlib/mpl-data/sample_data/grace_hopper.jpg";

        private readonly MainForm form;

        public MainFormTests()
        {
            EmbeddedAssemblyLoader.Initialize();
            // The variable is set only around the constructor, so this form takes the picture as
            // its camera while later forms do not see it.
            Environment.SetEnvironmentVariable("CAMERAMOUSE_CAMERAS", FacePicture);
            form = new MainForm();
            Environment.SetEnvironmentVariable("CAMERAMOUSE_CAMERAS", null);
        }

        public void Dispose()
        {
            form.Close();
            form.Dispose();
        }

        private static void Tick(Timer timer)
        {
            // Calling OnTick raises Tick on the test thread, so each call runs the handlers once,
            // with no message loop and no wait for the interval.
            typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void OtherResolutionReopensTheCameraAndIsTracked()
        {
            Tick(form.frameTimer);
            Assert.Equal(new Size(640, 480), form.CurrentImageSize);

            // picks the other resolution in the dialog the menu opens, then closes it
            EventHandler pick = null;
            // Idle fires repeatedly, so the handler returns until the dialog exists and then
            // removes itself.
            pick = (sender, e) =>
            {
                Form dialog = Application.OpenForms.OfType<CamCfgDescriptionsFrm>().FirstOrDefault();
                if (dialog == null)
                    return;
                Application.Idle -= pick;
                dialog.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(item => item.Text == "320x240").Selected = true;
                dialog.Close();
            };
            Application.Idle += pick;
            // Because pick runs from Application.Idle, it can act on the dialog while the menu
            // click is still open, and the assertion below runs once the click returns.
            form.resolutionMenuItem.PerformClick();

            Assert.Equal("320x240", form.Camera.CurrentConfiguration());
            Tick(form.frameTimer);
            Tick(form.frameTimer);
            Assert.Equal(new Size(320, 240), form.CurrentImageSize);
        }

        [Fact]
        public void AfterTheCountTheFeatureIsFound()
        {
            Tick(form.frameTimer);
            // Four count ticks must leave no valid track point, and the fifth tick below is where
            // the feature is found.
            for (int i = 0; i < 4; i++)
                Tick(form.countTimer);
            Assert.False(form.featureTracker.ValidTrackPoint);

            Tick(form.countTimer);

            OpenCV.CvPoint2D32f expected = new OpenCV.CvPoint2D32f();
            using (Camera camera = new Camera(FacePicture, "640x480"))
                Assert.True(form.featureDetector.FindEye(new OpenCV.CvImageWrapper(camera.NextFrame(), 640, 480), ref expected));
            Assert.True(form.featureTracker.ValidTrackPoint);
            Assert.Equal(expected.x, form.featureTracker.TrackPoint.x);
            Assert.Equal(expected.y, form.featureTracker.TrackPoint.y);
        }
    }
}
