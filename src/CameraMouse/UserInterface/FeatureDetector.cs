using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CameraMouse.UserInterface
{
    /// <summary>
    /// Finds faces and eyes with Haar cascades. Every detection method returns -1 unless the
    /// constructor loaded both cascades and created both storages.
    /// </summary>
    public class FeatureDetector
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        #region Member Variables
        // flag that indicates whether OpenCV library
        // was loaded correctly or not
        bool _opencvLoaded = false;

        unsafe OpenCV.CvHaarClassifierCascade* _haarCascade = null;
        unsafe OpenCV.CvHaarClassifierCascade* _eyeHaarCascade = null;

        unsafe OpenCV.CvMemStorage* _storageFace = null;
        unsafe OpenCV.CvMemStorage* _storageEye = null;

        unsafe OpenCV.CvSeq* _pFaceRectSeq = null;
        unsafe OpenCV.CvSeq* _pEyesRectSeq = null;

        double _scale = 1.1;

        OpenCV.CvSize _imgSize = new OpenCV.CvSize(0, 0);
        #endregion Member Variables

        #region Constructors

        public unsafe FeatureDetector()
        {
            try
            {
                // Load the opencv dll. This application doesn't explicitly
                // require this dll, but the haarcascades do. Loading the
                // opencv dll explicitly causes windows to try and find it.
                Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                string assemblyLocation = assembly.Location;
                string assemblyDirectory = Path.GetDirectoryName(assemblyLocation);
                // This changes the current directory of the whole process, so LoadLibrary looks
                // for the native library beside this assembly.
                Directory.SetCurrentDirectory(assemblyDirectory);

                // The handle is not checked. If loading fails, it only shows up later in the
                // OpenCV calls.
                LoadLibrary(global::A.StringTable.Get(10229));

                // Face detection algorithm needs these two files to detect
                // features
                string faceCascadeFileName = assemblyDirectory +
                    global::A.StringTable.Get(10248);
                string eyeCascadeFileName = assemblyDirectory +
                    global::A.StringTable.Get(10321);

                // Load XML files - faces and eyes
                if (!File.Exists(faceCascadeFileName) || !File.Exists(eyeCascadeFileName))
                {
                    // When a cascade file is missing, the user is told and _opencvLoaded stays
                    // false. Nothing is thrown.
                    MessageBox.Show(global::A.StringTable.Get(10340),
                        Application.ProductName);
                }
                else
                {
                    IntPtr p = OpenCV.cvLoad(faceCascadeFileName, IntPtr.Zero,
                        IntPtr.Zero, IntPtr.Zero);
                    _haarCascade = (OpenCV.CvHaarClassifierCascade*) p;

                    _storageFace = (OpenCV.CvMemStorage*)
                        OpenCV.cvCreateMemStorage(0);

                    p = OpenCV.cvLoad(eyeCascadeFileName, IntPtr.Zero,
                        IntPtr.Zero, IntPtr.Zero);
                    _eyeHaarCascade = (OpenCV.CvHaarClassifierCascade*) p;

                    _storageEye = (OpenCV.CvMemStorage*)
                        OpenCV.cvCreateMemStorage(0);

                    // Detection is enabled only when all four native objects were created.
                    if (_haarCascade != null)
                        if (_eyeHaarCascade != null)
                            if (_storageFace != null)
                                if (_storageEye != null)
                                    _opencvLoaded = true;
                }
            }
            catch (Exception e)
            {
                // the detector stays disabled, and the user is told why
                MessageBox.Show(e.Message, Application.ProductName);
            }
        }

        #endregion Constructors


        #region Routines to detect features in an image

        public unsafe int DetectFace(OpenCV.CvImageWrapper currentImg)
        {
            if (currentImg == null)
                return -1;

            if (!_opencvLoaded)
                return -1;

            // keep for future reference
            _imgSize = currentImg.Size;

            // convert it to grayscale image
            OpenCV.CvImageWrapper grayImg = OpenCV.CvImageWrapper.CreateImage(
                _imgSize, 8, 1);

            // The image is shrunk by _scale before detection, e.g. 640x480 / 1.1 gives 582x436.
            OpenCV.CvSize inpSizeDown =
                new OpenCV.CvSize(
                (int) Math.Round(_imgSize.Width / _scale, 0),
                (int) Math.Round(_imgSize.Height / _scale, 0));

            OpenCV.CvImageWrapper inpImgDown =
                OpenCV.CvImageWrapper.CreateImage(
                inpSizeDown, 8, 1);

            OpenCV.CvImageWrapper.ConvertImageColor(currentImg, grayImg,
                OpenCV.ColorConversion.BGR2GRAY);

            // resize image
            OpenCV.CvImageWrapper.ReSize(grayImg, inpImgDown, 1);

            // equalize the image - normalize brightness and increase contrast
            OpenCV.CvImageWrapper.EqualizeHist(inpImgDown, inpImgDown);

            // find all rect for faces in current image
            // Clearing the storage frees the previous face sequence. Faces and eyes use separate
            // storages, so eye detection leaves the face rectangles valid.
            OpenCV.cvClearMemStorage((IntPtr) _storageFace);
            // Scale step _scale, at least 10 neighbouring hits, flag 1, minimum size 50x50. The
            // rectangles come back in the shrunken image's coordinates.
            _pFaceRectSeq = OpenCV.cvHaarDetectObjects(inpImgDown._rawPtr,
                _haarCascade, _storageFace, _scale,
                10, 1, new OpenCV.CvSize(50, 50));

            // Release the temp images
            OpenCV.CvImageWrapper.ReleaseImage(grayImg);
            OpenCV.CvImageWrapper.ReleaseImage(inpImgDown);

            // The number of faces found. Zero means no face.
            return (*_pFaceRectSeq).total;
        }


        /// <summary>
        /// Needs an earlier DetectFace on this instance, which fills _pFaceRectSeq. currentImg is
        /// not checked for null here.
        /// </summary>
        public unsafe int DetectEyes(OpenCV.CvImageWrapper currentImg)
        {
            if (!_opencvLoaded)
                return -1;

            if (_pFaceRectSeq == null)
                return -1;

            // keep for future reference
            _imgSize = currentImg.Size;

            // convert it to grayscale image
            OpenCV.CvImageWrapper grayImg = OpenCV.CvImageWrapper.CreateImage(
                _imgSize, 8, 1);

            OpenCV.CvSize inpSizeDown =
                new OpenCV.CvSize(
                (int) Math.Round(_imgSize.Width / _scale, 0),
                (int) Math.Round(_imgSize.Height / _scale, 0));

            OpenCV.CvImageWrapper inpImgDown =
                OpenCV.CvImageWrapper.CreateImage(
                inpSizeDown, 8, 1);

            OpenCV.CvImageWrapper.ConvertImageColor(currentImg, grayImg,
                OpenCV.ColorConversion.BGR2GRAY);

            // resize image
            OpenCV.CvImageWrapper.ReSize(grayImg, inpImgDown, 1);

            // equalize the image - normalize brightness and increase contrast
            OpenCV.CvImageWrapper.EqualizeHist(inpImgDown, inpImgDown);

            // find all rects for eyes in current image
            OpenCV.cvClearMemStorage((IntPtr) _storageEye);
            _pEyesRectSeq = OpenCV.cvHaarDetectObjects(inpImgDown._rawPtr,
                _eyeHaarCascade, _storageEye, _scale, 10, 1,
                new OpenCV.CvSize(20, 20));

            // Release the temp images
            OpenCV.CvImageWrapper.ReleaseImage(grayImg);
            OpenCV.CvImageWrapper.ReleaseImage(inpImgDown);

            return (*_pEyesRectSeq).total;

        }


        /// <summary>
        /// On success P holds the top-left corner of an eye inside the face nearest the centre. If
        /// several eyes qualify, the last one in the sequence wins. P is left unchanged when the
        /// result is false.
        /// </summary>
        public unsafe bool FindEye(OpenCV.CvImageWrapper currentImg, ref OpenCV.CvPoint2D32f P)
        {
            bool result = false;

            if (DetectFace(currentImg) > 0)
            {
                if (DetectEyes(currentImg) > 0)
                {
                    // Find eyes in faces. If more than one face, use
                    // the face closest to the image center and take
                    // an eye that lies inside it. The rectangles are in the
                    // shrunken image's coordinates, so its centre is used
                    OpenCV.CvPoint P1;
                    P1.x = (int) (_imgSize.Width / _scale / 2);
                    P1.y = (int) (_imgSize.Height / _scale / 2);
                    double min = double.MaxValue;
                    int index = -1;
                    for (int i = 0; i < (*_pFaceRectSeq).total; i++)
                    {
                        OpenCV.CvRect* r = (OpenCV.CvRect*) OpenCV.cvGetSeqElem(_pFaceRectSeq, i);
                        double curDist = DistanceToFaceFromCenter(r, P1);
                        if (curDist < min)
                        {
                            min = curDist;
                            index = i;
                        }
                    }

                    OpenCV.CvRect* nearestFace = null;
                    if (index != -1)
                    {
                        nearestFace = (OpenCV.CvRect*) OpenCV.cvGetSeqElem(_pFaceRectSeq, index);

                        // loop though all eye regions
                        for (int j = 0; j < (*_pEyesRectSeq).total; j++)
                        {
                            // get eye region
                            OpenCV.CvRect* r = (OpenCV.CvRect*) OpenCV.cvGetSeqElem(_pEyesRectSeq, j);
                            if (EyeInFace(nearestFace, r))
                            {
                                // eye is in face, take its position

                                // Scales the corner back up to full size, e.g. x=100 becomes 110.
                                P.x = (float) (r->x * _scale);
                                P.y = (float) (r->y * _scale);

                                result = true;
                            }
                        }
                    }
                }
            }

            return result;
        }

        #endregion Routines to detect features in an image


        #region Various Helper Routines

        /// <summary>
        /// Check whether the top-left corner of the eye region
        /// lies inside the face region or not.
        /// </summary>
        unsafe bool EyeInFace(OpenCV.CvRect* face, OpenCV.CvRect* eye)
        {
            bool result = false;

            if (face == null) return result;
            if (eye == null) return result;

            // The comparisons are strict, so a corner lying exactly on the face edge does not
            // count as inside.
            result = face->x < eye->x;
            result = result && (eye->x < face->x + face->width);
            result = result && face->y < eye->y;
            result = result && (eye->y < face->y + face->height);
            return result;
        }

        /// <summary>
        /// Straight-line distance from the face centre to the given point. For example, face
        /// (100,100,60,60) has centre (130,130), which lies about 226 from (320,240).
        /// </summary>
        unsafe double DistanceToFaceFromCenter(OpenCV.CvRect* face, OpenCV.CvPoint center)
        {
            if (face == null)
                return double.MaxValue;

            OpenCV.CvPoint P;
            P.x = face->x + face->width / 2;
            P.y = face->y + face->height / 2;
            return Math.Sqrt(Math.Pow(P.x - center.x, 2) +
                Math.Pow(P.y - center.y, 2));
        }

        #endregion Various Helper Routines
    }
}
