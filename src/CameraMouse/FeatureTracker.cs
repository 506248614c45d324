using System;
using System.Runtime.InteropServices;

using static OpenCV;

namespace CameraMouse
{
    namespace UserInterface
    {
        /// <summary>
        /// This class follows one point between consecutive webcam frames with pyramidal
        /// Lucas-Kanade optical flow. It reports loss of the point back to the MainForm.
        /// </summary>
        public class FeatureTracker : IDisposable
        {
            #region Implementation

            
            // flags to inform tracker what processes to apply to images
            private const int MEDIAN_FILTERING = 1 << 0; // 1
            private const int IMAGE_FLIP = 1 << 1; // 2
            /// <summary>
            /// OpenCV reads this bit as the initial-guesses flag. With it set, _cornersCur is read
            /// as a starting estimate as well as written as output.
            /// </summary>
            private const int CV_LKFLOW_INITIAL_GUESSES = 1 << 2; // 4
            
            // preliminary preprocessor defines -- may wish to integrate into GUI later on
            private const int cc_winsize_H = 1; // odd integer
            private const int cc_winsize_W = 1; // odd integer
            /// <summary>
            /// This is the maximum pyramid level passed to the optical flow call.
            /// </summary>
            private const int cc_level = 3; // max_level is at least value stated -- 3 or 4 take too much cpu and causes warnings (used to be 5)

            // private instance variables
            private MainForm form; // to get to common things and images
            private int _currentFlags = 0;

            // image storage that gets applied to algorithm
            private OpenCV.CvImageWrapper _cur_image_GRAY;
            private OpenCV.CvImageWrapper _cur_image_GRAY_FL;
            private OpenCV.CvImageWrapper _prev_image_GRAY;
            private OpenCV.CvImageWrapper _pyr;
            private OpenCV.CvImageWrapper _prev_pyr;

            // size of window for tracking
            private OpenCV.CvSize _trackWinSize;

            // flag for whether point track is valid -- had in this structure for
            //   convenience (if the MainForm "deals" with the tracked point,
            //   might as well move it there, or somewhere else)
            private bool _validTrackPoint;

            private byte[] _statusCorner;
            private OpenCV.CvTermCriteria _termCorners;

            private OpenCV.CvPoint2D32f _trackPoint = new OpenCV.CvPoint2D32f(160,120);
            private OpenCV.CvPoint2D32f[] _cornersTemp = new OpenCV.CvPoint2D32f[1];
            private OpenCV.CvPoint2D32f[] _cornersCur = new OpenCV.CvPoint2D32f[1];
            public FeatureTracker(MainForm mf)
            {
                this.form = mf;

                CreateTrackingImages();

                // OpenCV reads bit 1 of the optical flow flags as CV_LKFLOW_PYR_A_READY. With it
                // set, _prev_pyr must already hold the previous frame's pyramid, and the swap at
                // the end of Process provides that.
                _currentFlags |= MEDIAN_FILTERING;
                _validTrackPoint = false;

                // need to define needed payloads before use
                _trackWinSize = new OpenCV.CvSize(
                            10,
                            10);


                // There is one status byte for the single tracked point. OpenCV writes 1 when the
                // point is found and 0 when it is lost.
                _statusCorner = new byte[1];

                // The search stops after 20 iterations, or sooner once a step changes the point by
                // less than 0.03.
                _termCorners = new OpenCV.CvTermCriteria(
                            OpenCV.ConstValues.CV_TERMCRIT_ITER |
                            OpenCV.ConstValues.CV_TERMCRIT_EPS,
                            20, // only have this many iterations
                            .03); // change less than this between iterations


            }

            ~FeatureTracker()
            {
            }

            private static object lockObject = new object();

            /// <summary>
            /// The finalizer is empty, so the native images are freed only when Dispose runs.
            /// </summary>
            public void Dispose()
            {
                ReleaseTrackingImages();
            }

            #endregion


            #region Properties

            /// <value>
            /// Track point
            /// </value>
            public OpenCV.CvPoint2D32f TrackPoint
            {
                get
                {
                    OpenCV.CvPoint2D32f ret;

                    lock (this)
                    {
                        ret = _trackPoint;
                    }

                    return ret;
                }
                set
                {
                    lock (this)
                    {
                        _trackPoint = value;
                        // _cornersCur is kept in step with the property so the next Process call
                        // starts tracking from this point.
                        _cornersCur[0] = value;
                    }
                }
            }

            /// <value>
            /// true if track point is valid 
            /// </value>
            public bool ValidTrackPoint
            {
                get
                {
                    bool ret;

                    lock (this)
                    {
                        ret = _validTrackPoint;
                    }

                    return ret;
                }
                set
                {
                    lock (this)
                    {
                        _validTrackPoint = value;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Process the given image.
            /// </summary>
            /// <remarks>
            /// This method is responsible for disposing of the CvImage! Be sure the caller
            /// doesn't manipulate the image after this call.
            /// </remarks>
            /// <param name="img">CvImage for the new image</param>
            /// <returns>True if tracking continues. False if something went wrong and tracking should stop.</returns>
            public bool Process(ref OpenCV.CvImageWrapper img)
            {
                // if the image dimensions changed, recreate the needed images
                if (!SameImageSize(img, this._cur_image_GRAY))
                {
                    // The form's size must be updated first because CreateTrackingImages sizes
                    // every buffer from form.CurrentImageSize.
                    form.CurrentImageSize = new System.Drawing.Size(img.Size.Width, img.Size.Height);

                    this.CreateTrackingImages();

                    // skip tracking for one frame: this frame becomes the previous image that the
                    //   next frame is tracked against, and is freed like any other frame
                    OpenCV.CvImageWrapper.ConvertImageColor(img, this._prev_image_GRAY, OpenCV.ColorConversion.BGR2GRAY);
                    OpenCV.CvImageWrapper.ReleaseImage(img);
                    return true;
                }

                OpenCV.CvImageWrapper.ConvertImageColor(img, this._cur_image_GRAY, OpenCV.ColorConversion.BGR2GRAY);

                // The caller's image is freed here, so the caller must not touch it after Process
                // returns.
                OpenCV.CvImageWrapper.ReleaseImage(img);

                // After this swap _cornersTemp holds last frame's point as the flow input, and
                // _cornersCur receives the new position. A point written through TrackPoint lands
                // in _cornersCur, so it becomes the input here on the next frame.
                GeneralSwap(ref this._cornersCur[0], ref this._cornersTemp[0]);



                // do the actual LK calculation
                OpenCV.cvCalcOpticalFlowPyrLK(_prev_image_GRAY._rawPtr, _cur_image_GRAY._rawPtr, _prev_pyr._rawPtr, _pyr._rawPtr,
                            _cornersTemp, _cornersCur, 1,
                            this._trackWinSize,
                            cc_level,
                            this._statusCorner,
                            null,
                            _termCorners,
                            this._currentFlags);

                // A status of 0 means OpenCV could not find the point in this frame. A point that
                // is not yet valid is never treated as lost.
                if (this.ValidTrackPoint && this._statusCorner[0] == 0)
                {
                    {
                        bool nearEdge = false;
                        // With this option on, tracking ends only when the lost point was already
                        // in the edge margin and moving further out.
                        if (form.CurrentConfig.Run_54321_OnLossOfTrackPoint)
                        {
                            if (IsTrackPointNearEdge())
                            {
                                nearEdge = true;
                            }
                        }
                        else
                        {
                            if (IsTrackPointNearEdge())
                            {
                                _cornersCur[0] = _cornersTemp[0];
                            }
                            else
                            {
                                nearEdge = true;
                            }
                        }


                        if (nearEdge)
                        {
                            form.SetMessage(CameraMouse.Properties.Strings.MessageLostTrackpoint);

                            // no longer valid track point
                            this.ValidTrackPoint = false;

                            // The image swap below is skipped, and false tells the caller that
                            // tracking has stopped.
                            return false;
                        }
                    }
                }


                // check for vanishing point
                DistanceCheck(ref this._cornersCur[0], _cornersTemp[0]);

                this.TrackPoint = _cornersCur[0];

                // This frame's gray image and pyramid become the previous ones for the next call.
                // The old previous buffers are reused as the next targets, so no image is
                // allocated per frame.
                GeneralSwap( ref this._cur_image_GRAY, ref this._prev_image_GRAY);
                GeneralSwap( ref this._pyr, ref this._prev_pyr);

                return true;
            }

            bool IsTrackPointNearEdge()
            {
                // The margin is 10% of each dimension. For a 320x240 image that is 32 and 24
                // pixels, so the far thresholds are x >= 288 and y >= 216.
                float relDist = 0.10f;

                float pixelWindowW = form.CurrentImageSize.Width * relDist;
                float width = form.CurrentImageSize.Width - pixelWindowW;

                float pixelWindowH = form.CurrentImageSize.Height * relDist;
                float height = form.CurrentImageSize.Height - pixelWindowH;

                // Near the edge means the previous point lies inside a margin and the new point
                // moved further toward that same edge.
                if (_cornersTemp[0].x <= pixelWindowW && _cornersCur[0].x < _cornersTemp[0].x)
                    return true;
                else if (_cornersTemp[0].x >= width && _cornersCur[0].x > _cornersTemp[0].x)
                    return true;
                else if (_cornersTemp[0].y <= pixelWindowH && _cornersCur[0].y < _cornersTemp[0].y)
                    return true;
                else if (_cornersTemp[0].y >= height && _cornersCur[0].y > _cornersTemp[0].y)
                    return true;

                return false;
            }

            /////////////////////////////////////////////////////////////////
            // ReleaseTrackingImages
            // Release image objects for the tracking
            private void ReleaseTrackingImages()
            {
                if (_cur_image_GRAY != null)
                CvImageWrapper.ReleaseImage(_cur_image_GRAY);

                if (_cur_image_GRAY_FL != null)
                CvImageWrapper.ReleaseImage(_cur_image_GRAY_FL);

                if (_prev_image_GRAY != null)
                CvImageWrapper.ReleaseImage(_prev_image_GRAY);

                if (_pyr != null)
                CvImageWrapper.ReleaseImage(_pyr);

                if (_prev_pyr != null)
                CvImageWrapper.ReleaseImage(_prev_pyr);
            }

            /////////////////////////////////////////////////////////////////
            // CreateTrackingImages
            // Create images used by the tracker
            // Don't forget to call ReleaseTrackingImages in the release
            // method!!!!
            public void CreateTrackingImages()
            {
                // The old images are released first so a size change does not leak the previous
                // set. All five images share the current size, depth and channel count.
                this.ReleaseTrackingImages();
                OpenCV.CvSize size;
                size = new OpenCV.CvSize(
                    form.CurrentImageSize.Width,
                    form.CurrentImageSize.Height);

                _cur_image_GRAY = OpenCV.CvImageWrapper.CreateImage(
                    size,
                    form.CurrentConfig.PixelDepth,
                    form.CurrentConfig.PixelChannels);

                _cur_image_GRAY_FL = OpenCV.CvImageWrapper.CreateImage(
                    size,
                    form.CurrentConfig.PixelDepth,
                    form.CurrentConfig.PixelChannels);

                _prev_image_GRAY = OpenCV.CvImageWrapper.CreateImage(
                    size,
                    form.CurrentConfig.PixelDepth,
                    form.CurrentConfig.PixelChannels);

                _pyr = OpenCV.CvImageWrapper.CreateImage(
                    size,
                    form.CurrentConfig.PixelDepth,
                    form.CurrentConfig.PixelChannels);

                _prev_pyr = OpenCV.CvImageWrapper.CreateImage(
                    size,
                    form.CurrentConfig.PixelDepth,
                    form.CurrentConfig.PixelChannels);
            }

            /////////////////////////////////////////////////////////////////
            // SameImageSize
            // Return true if the two images image the same size
            private bool SameImageSize(OpenCV.CvImageWrapper img1,
                                        OpenCV.CvImageWrapper img2)
            {
                bool ret = false;
                // Only width and height are compared. Depth and channel count are not.
                if (img1.Size.Height == img2.Size.Height &&
                    img1.Size.Width == img2.Size.Width)
                {
                    ret = true;
                }
                return ret;
            }


            /////////////////////////////////////////////////////////////////
            // ImageFlipping
            // Mirror flip image about vertical plane passing through the
            // center of the image.
            public void ImageFlipping(System.IntPtr img, int w, int h)
            {
                if (form.CurrentConfig.RevHoriz) // horizontal flip
                {
                    // Each row is treated as w three-byte pixels with no padding, so wstep is the
                    // row length in bytes. Pixels from the left half are swapped with their mirror
                    // pixels in the right half.
                    int hw = w / 2;
                    int wstep = w * 3;
                    // This three-byte unmanaged buffer holds one pixel during each swap. The
                    // finally block frees it on every path.
                    IntPtr tmp = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(3);
                    try
                    {
                        for (int i = 1; i <= h; i++)
                        {
                            for (int j = 1; j <= hw; j++)
                            {
                                int pos = (i - 1) * wstep +
                                            (j - 1) * 3;

                                IntPtr h1 = new IntPtr(img.ToInt64() + pos);
                                MemoryCopy(tmp,
                                    h1,
                                    3);


                                // This is the byte offset of the pixel at the same distance from
                                // the right end of the row. For w = 4 and j = 1, it is bytes 9 to
                                // 11 of that row.
                                pos = (i) * wstep - (j) * 3;
                                IntPtr h2 = new IntPtr(img.ToInt64() + pos);
                                MemoryCopy(
                                    h1,
                                    h2,
                                    3);


                                MemoryCopy(
                                    h2,
                                    tmp,
                                    3);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(tmp);
                    }
                }
            }

            /// <summary>
            /// RtlMoveMemory takes the destination first, so MemoryCopy(tmp, h1, 3) copies h1 into
            /// tmp.
            /// </summary>
            [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
            private static extern void MemoryCopy(IntPtr Destination,
                                                    IntPtr Source,
                                                    [MarshalAsAttribute(UnmanagedType.U4)] int Length);



            /////////////////////////////////////////////////////////////////
            // ProcessNewImage
            // Process the incoming image for features and attempts to
            // find the correspondence in the previous image. Both
            // image represented by OpenCV::CvImageWrapper which is assumed
            // to have been created with the 8uC3 format
            public bool ProcessNewImage(System.IntPtr newImage,
                                        int w,
                                        int h)
            {
                CvImageWrapper img = new CvImageWrapper(newImage, w, h);

                return this.Process(ref img);

            }


            /////////////////////////////////////////////////////////////////
            // GeneralSwap
            // Swap any object
            private void GeneralSwap(ref OpenCV.CvImageWrapper P1,
                                        ref OpenCV.CvImageWrapper P2)
            {
                OpenCV.CvImageWrapper P3 = P1;
                P1 = P2;
                P2 = P3;
            }

            private void GeneralSwap(ref OpenCV.CvPoint2D32f P1,
                                        ref OpenCV.CvPoint2D32f P2)
            {
                OpenCV.CvPoint2D32f P3 = P1;
                P1 = P2;
                P2 = P3;
            }


            /////////////////////////////////////////////////////////////////
            // DistanceCheck
            // Reset the first point to the second if they are more than 35 apart
            private void DistanceCheck(ref OpenCV.CvPoint2D32f P1, OpenCV.CvPoint2D32f P2)
            {
                double dd;
                dd = Math.Sqrt(Math.Pow(P1.x - P2.x, 2) + Math.Pow(P1.y - P2.y, 2));
                if (dd > 35)
                    P1 = P2;

                return;
            }
        }
    }
}
