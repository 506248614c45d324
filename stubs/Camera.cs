// Stand-in for the webcam: each picture file named in CAMERAMOUSE_CAMERAS (paths separated by
// ':') is a camera whose frames show that picture moving along a small circle.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace A
{
    public class CameraEnumerator
    {
        /// <summary>
        /// A camera: the name shown, and the moniker that opens it.
        /// </summary>
        public class CameraInfo
        {
            public string Name;
            public string Moniker;
        }

        public static List<CameraInfo> ListCameras()
        {
            List<CameraInfo> cameras = new List<CameraInfo>();
            string paths = Environment.GetEnvironmentVariable("CAMERAMOUSE_CAMERAS");
            if (string.IsNullOrEmpty(paths))
                return cameras;

            foreach (string path in paths.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
            {
                CameraInfo camera = new CameraInfo();
                camera.Name = Path.GetFileName(path);
                camera.Moniker = Path.GetFullPath(path);
                cameras.Add(camera);
            }
            return cameras;
        }
    }
}

namespace CameraMouse
{
    public class Camera : IDisposable
    {
        private const int Radius = 8;

        private readonly string _configuration;
        private readonly byte[] _picture; // the picture at the frame's width, BGR, no row padding
        private readonly int _pictureHeight;
        private readonly byte[] _frameBytes; // the frame being put together, reused
        private readonly IntPtr _frame;
        private int _frameCount;

        /// <summary>
        /// Opens the picture the moniker names, at a configuration such as "640x480".
        /// </summary>
        public Camera(string moniker, string configuration)
        {
            _configuration = configuration;
            string[] parts = configuration.Split('x');
            this.FrameSize = new Size(int.Parse(parts[0]), int.Parse(parts[1]));

            // Decoded by libgdiplus, which must be loaded before OpenCV's library (the window is
            // made first): each carries a libjpeg, and the one loaded second gets the other's.
            using (Bitmap source = new Bitmap(moniker))
            {
                _pictureHeight = Math.Max(1, source.Height * FrameSize.Width / source.Width);
                using (Bitmap scaled = new Bitmap(FrameSize.Width, _pictureHeight, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(scaled))
                        g.DrawImage(source, 0, 0, FrameSize.Width, _pictureHeight);

                    BitmapData data = scaled.LockBits(new Rectangle(0, 0, FrameSize.Width, _pictureHeight),
                        ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    int row = FrameSize.Width * 3;
                    _picture = new byte[row * _pictureHeight];
                    for (int y = 0; y < _pictureHeight; y++)
                        Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long) y * data.Stride), _picture, y * row, row);
                    scaled.UnlockBits(data);
                }
            }

            _frameBytes = new byte[FrameSize.Width * FrameSize.Height * 3];
            _frame = Marshal.AllocHGlobal(_frameBytes.Length);
        }

        public string[] AvailableConfigurations
        {
            get { return new string[] { "320x240", "640x480" }; }
        }

        public Size FrameSize { get; private set; }

        public string CurrentConfiguration()
        {
            return _configuration;
        }

        /// <summary>
        /// The next frame: width x height x 3 bytes, BGR, top row first, in a buffer the camera
        /// owns until the next call.
        /// </summary>
        public IntPtr NextFrame()
        {
            double angle = _frameCount++ * Math.PI / 30;
            // the circle passes through the unmoved picture, which is the first frame
            int dx = (int) Math.Round(Radius * (Math.Cos(angle) - 1));
            int dy = (int) Math.Round(Radius * Math.Sin(angle));
            int w = FrameSize.Width;
            int h = FrameSize.Height;
            byte[] frame = _frameBytes;
            Array.Clear(frame, 0, frame.Length);

            for (int y = 0; y < h; y++)
            {
                int sy = y - dy;
                if (sy < 0 || sy >= _pictureHeight)
                    continue;
                int x0 = Math.Max(0, dx);
                int x1 = Math.Min(w, w + dx);
                Buffer.BlockCopy(_picture, (sy * w + x0 - dx) * 3, frame, (y * w + x0) * 3, (x1 - x0) * 3);
            }

            Marshal.Copy(frame, 0, _frame, frame.Length);
            return _frame;
        }

        public void Dispose()
        {
            Marshal.FreeHGlobal(_frame);
        }
    }
}
