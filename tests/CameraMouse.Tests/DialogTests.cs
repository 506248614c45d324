/*
 * Tests three dialogs of the user interface by building each one in code and checking the controls
 * it holds, with no user input. The EULA test compares the single text box with three string-table
 * entries joined together. The camera selector tests show the form, click its only button, and
 * read SelectedCamera and Visible. The about test compares the title and the version label with
 * the attributes of the assembly that holds MainForm.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CameraMouse.UserInterface;
using Xunit;

namespace CameraMouse.Tests
{
    public class DialogTests
    {
        public DialogTests()
        {
            // xUnit runs this constructor once for each test, so the loader is set up before any
            // dialog is built.
            EmbeddedAssemblyLoader.Initialize();
        }

        [Fact]
        public void EulaDialogShowsTheLicenceThenTheTextAfterIt()
        {
            using (EulaDialog dialog = new EulaDialog())
            {
                string licence = global::A.StringTable.Get(10664);
                // If the first entry were empty, the equality below could pass on the two trailing
                // entries alone, so the licence must be non-empty.
                Assert.NotEmpty(licence);
                Assert.Equal(licence + global::A.StringTable.Get(19674) + global::A.StringTable.Get(18124),
                    dialog.Controls.OfType<TextBox>().Single().Text);
            }
        }

        /// <summary>
        /// The two entries differ only in file name. The tests choose the current camera by
        /// moniker, so "/pictures/two.png" matches the second entry and "/pictures/none.png"
        /// matches neither.
        /// </summary>
        private static List<global::A.CameraEnumerator.CameraInfo> Cameras()
        {
            return new List<global::A.CameraEnumerator.CameraInfo>
            {
                new global::A.CameraEnumerator.CameraInfo { Name = "one.png", Moniker = "/pictures/one.png" },
                new global::A.CameraEnumerator.CameraInfo { Name = "two.png", Moniker = "/pictures/two.png" }
            };
        }

        [Fact]
        public void CameraSelectorChecksTheCurrentCameraAndOkTakesIt()
        {
            using (CameraSelector selector = new CameraSelector(Cameras(), "/pictures/two.png"))
            {
                // The form is shown first so that the later Visible assertions can tell whether OK
                // hid it.
                selector.Show();
                RadioButton[] buttons = selector.Controls.OfType<Panel>().Single().Controls.OfType<RadioButton>().ToArray();
                // Exactly the second button is expected to be checked, because it matches the
                // current moniker passed to the constructor.
                Assert.Equal(new[] { false, true }, buttons.Select(b => b.Checked));

                selector.Controls.OfType<Button>().Single().PerformClick();

                Assert.Equal("/pictures/two.png", selector.SelectedCamera);
                Assert.False(selector.Visible);
            }
        }

        [Fact]
        public void CameraSelectorStaysOpenWhenNoCameraIsChecked()
        {
            using (CameraSelector selector = new CameraSelector(Cameras(), "/pictures/none.png"))
            {
                selector.Show();

                selector.Controls.OfType<Button>().Single().PerformClick();

                // With nothing checked, OK is expected to put a string-table message in the text
                // box, keep the form visible and leave SelectedCamera as the empty string.
                Assert.Equal(global::A.StringTable.Get(9873), selector.Controls.OfType<TextBox>().Single().Text);
                Assert.True(selector.Visible);
                Assert.Equal("", selector.SelectedCamera);
            }
        }

        [Fact]
        public void AboutFormShowsProductVersionAndLogo()
        {
            Assembly program = typeof(MainForm).Assembly;
            using (AboutForm about = new AboutForm())
            {
                Assert.Equal("About " + program.GetCustomAttribute<AssemblyProductAttribute>().Product, about.Text);
                // Passing true makes Controls.Find search nested containers too, so the label is
                // found even if it sits inside a panel.
                Assert.Equal("Version " + program.GetName().Version, about.Controls.Find("versionLabel", true).Single().Text);
                Assert.IsType<Bitmap>(about.Controls.OfType<PictureBox>().Single().Image);
            }
        }
    }
}
