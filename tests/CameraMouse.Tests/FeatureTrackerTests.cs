/*
 * Tests the feature tracker of a MainForm on synthetic frames drawn into one unmanaged 640x480 RGB
 * buffer. Track feeds the unmoved texture, sets a start point and marks it valid, then feeds the
 * texture shifted by (dx, dy). The tests then check the point, its validity and the status label.
 * A separate test checks horizontal mirroring on a small image. Each test instance owns its form
 * and buffer and releases both in Dispose.
 */
using System;
using System.Runtime.InteropServices;
using CameraMouse.UserInterface;
using Xunit;

namespace CameraMouse.Tests
{
    public class FeatureTrackerTests : IDisposable
    {
        private const int W = 640, H = 480;
        private readonly MainForm form = new MainForm();
        private readonly IntPtr frame = Marshal.AllocHGlobal(W * H * 3);

        public void Dispose()
        {
            form.Dispose();
            Marshal.FreeHGlobal(frame);
        }

        /// <summary>
        /// Random gray levels on a 32-pixel grid, smoothly joined, moved by (dx, dy), into the frame buffer.
        /// </summary>
        private IntPtr Textured(int dx, int dy)
        {
            // The fixed seed gives every call the same grid, so the shift is the only difference
            // between the two frames Track feeds.
            Random random = new Random(1);
            // For x = 639, u is 19.97 and i is 19, so the interpolation reads grid[20, ...]. That
            // needs W / 32 + 1 columns, and the +2 leaves one spare.
            double[,] grid = new double[W / 32 + 2, H / 32 + 2];
            for (int i = 0; i < grid.GetLength(0); i++)
                for (int j = 0; j < grid.GetLength(1); j++)
                    grid[i, j] = random.Next(256);

            byte[] bytes = new byte[W * H * 3];
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                {
                    // Source coordinates are clamped to the image so a shift repeats the edge
                    // colours instead of indexing past the grid. For dx = 4, pixel 324 samples
                    // what pixel 320 showed before.
                    double u = Math.Min(Math.Max(x - dx, 0), W - 1) / 32.0, v = Math.Min(Math.Max(y - dy, 0), H - 1) / 32.0;
                    int i = (int) u, j = (int) v;
                    double fu = u - i, fv = v - j;
                    // Bilinear interpolation between the four grid values around (u, v) gives a
                    // smooth surface, and the same gray goes into all three channels.
                    double value = (grid[i, j] * (1 - fu) + grid[i + 1, j] * fu) * (1 - fv) +
                                   (grid[i, j + 1] * (1 - fu) + grid[i + 1, j + 1] * fu) * fv;
                    for (int c = 0; c < 3; c++)
                        bytes[(y * W + x) * 3 + c] = (byte) value;
                }
            Marshal.Copy(bytes, 0, frame, bytes.Length);
            // Every call overwrites and returns the same buffer, so Track hands each frame to the
            // tracker before drawing the next.
            return frame;
        }

        private bool Track(float x, float y, int dx, int dy)
        {
            // The order matters: the unshifted frame goes in first, then the start point is set
            // and marked valid, and only then the shifted frame, whose return value the tests
            // check.
            form.featureTracker.ProcessNewImage(Textured(0, 0), W, H);
            form.featureTracker.TrackPoint = new OpenCV.CvPoint2D32f(x, y);
            form.featureTracker.ValidTrackPoint = true;
            return form.featureTracker.ProcessNewImage(Textured(dx, dy), W, H);
        }

        [Fact]
        public void PointFollowsTheMovedPicture()
        {
            Assert.True(Track(320, 240, 4, -3));

            // The texture moves by (4, -3) from (320, 240), so the point should end near (324,
            // 237), with half a pixel allowed either way.
            Assert.InRange(form.featureTracker.TrackPoint.x, 323.5, 324.5);
            Assert.InRange(form.featureTracker.TrackPoint.y, 236.5, 237.5);
            Assert.True(form.featureTracker.ValidTrackPoint);
        }

        [Fact]
        public void PointLeavingAtTheEdgeIsLost()
        {
            // Starting 5 pixels from the left edge, a 20-pixel shift to the left would carry the
            // point to about x = -15, outside the frame.
            Assert.False(Track(5, 240, -20, 0));

            Assert.False(form.featureTracker.ValidTrackPoint);
            Assert.Equal(CameraMouse.Properties.Strings.MessageLostTrackpoint, form.statusLabel.Text);
        }

        [Fact]
        public void JumpOverThirtyFivePixelsIsTakenBack()
        {
            // A 40-pixel shift must be refused, with the point left at (320, 240), while
            // ProcessNewImage still returns true.
            Assert.True(Track(320, 240, 40, 0));

            Assert.Equal(320, form.featureTracker.TrackPoint.x);
            Assert.Equal(240, form.featureTracker.TrackPoint.y);
        }

        [Fact]
        public void ImageFlippingMirrorsEveryRow()
        {
            const int w = 5, h = 3;
            byte[] pixels = new byte[w * h * 3];
            // Bytes 0 to 44 make every channel of every pixel distinct, so any misplaced byte
            // shows.
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte) i;
            IntPtr image = Marshal.AllocHGlobal(pixels.Length);
            Marshal.Copy(pixels, 0, image, pixels.Length);
            form.CurrentConfig.RevHoriz = true;

            form.featureTracker.ImageFlipping(image, w, h);

            byte[] flipped = new byte[pixels.Length];
            Marshal.Copy(image, flipped, 0, flipped.Length);
            Marshal.FreeHGlobal(image);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    for (int c = 0; c < 3; c++)
                        Assert.Equal(pixels[(y * w + w - 1 - x) * 3 + c], flipped[(y * w + x) * 3 + c]);
        }
    }
}
