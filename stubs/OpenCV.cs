// Stand-in for the program's .NET face of the OpenCV 1.0 C library: only the members the
// program calls, each handed on to OpenCvSharp4 (OpenCvSharp4.official.runtime.linux-x64).
// Images, cascades and storages are passed around as IntPtr handles, as in the C API.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OpenCvSharp;

public static unsafe class OpenCV
{
    public struct CvSize
    {
        public int Width;
        public int Height;

        public CvSize(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }
    }

    public struct CvPoint2D32f
    {
        public float x;
        public float y;

        public CvPoint2D32f(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct CvPoint
    {
        public int x;
        public int y;
    }

    public struct CvRect
    {
        public int x;
        public int y;
        public int width;
        public int height;
    }

    /// <summary>
    /// A sequence of CvRects in unmanaged memory owned by the storage that made it.
    /// </summary>
    public struct CvSeq
    {
        public int total;
        public CvRect* elements;
    }

    /// <summary>
    /// Opaque: a pointer to it is a handle to the storage.
    /// </summary>
    public struct CvMemStorage
    {
    }

    /// <summary>
    /// Opaque: a pointer to it is a handle to the loaded cascade.
    /// </summary>
    public struct CvHaarClassifierCascade
    {
    }

    public struct CvTermCriteria
    {
        public int type;
        public int maxIter;
        public double epsilon;

        public CvTermCriteria(int type, int maxIter, double eps)
        {
            this.type = type;
            this.maxIter = maxIter;
            this.epsilon = eps;
        }
    }

    public static class ConstValues
    {
        public const int CV_TERMCRIT_ITER = 1;
        public const int CV_TERMCRIT_EPS = 2;
    }

    public enum ColorConversion
    {
        BGR2GRAY = 6
    }

    /// <summary>
    /// An image: a Mat, reached from the cv calls through _rawPtr.
    /// </summary>
    public class CvImageWrapper
    {
        public IntPtr _rawPtr;
        internal Mat mat;

        /// <summary>
        /// Wraps an 8-bit 3-channel buffer of the caller's; the buffer stays the caller's.
        /// </summary>
        public CvImageWrapper(IntPtr bgr, int w, int h)
            : this(Mat.FromPixelData(h, w, MatType.CV_8UC3, bgr))
        {
        }

        private CvImageWrapper(Mat mat)
        {
            this.mat = mat;
            this._rawPtr = GCHandle.ToIntPtr(GCHandle.Alloc(this));
        }

        public CvSize Size
        {
            get { return new CvSize(mat.Width, mat.Height); }
        }

        internal static Mat FromHandle(IntPtr rawPtr)
        {
            return ((CvImageWrapper) GCHandle.FromIntPtr(rawPtr).Target).mat;
        }

        public static CvImageWrapper CreateImage(CvSize size, int depth, int channels)
        {
            // IPL_DEPTH_8U is 8; the program asks for no other depth.
            MatType type = MatType.MakeType(depth == 8 ? MatType.CV_8U : MatType.CV_32F, channels);
            return new CvImageWrapper(new Mat(size.Height, size.Width, type));
        }

        public static void ReleaseImage(CvImageWrapper img)
        {
            if (img._rawPtr == IntPtr.Zero)
                return;
            GCHandle.FromIntPtr(img._rawPtr).Free();
            img._rawPtr = IntPtr.Zero;
            img.mat.Dispose();
        }

        public static void ConvertImageColor(CvImageWrapper src, CvImageWrapper dst, ColorConversion code)
        {
            Cv2.CvtColor(src.mat, dst.mat, (ColorConversionCodes) code);
        }

        public static void ReSize(CvImageWrapper src, CvImageWrapper dst, int interpolation)
        {
            Cv2.Resize(src.mat, dst.mat, dst.mat.Size(), 0, 0, (InterpolationFlags) interpolation);
        }

        public static void EqualizeHist(CvImageWrapper src, CvImageWrapper dst)
        {
            Cv2.EqualizeHist(src.mat, dst.mat);
        }
    }

    /// <summary>
    /// win is the half-window (the window is 2n+1); the pyramid images are not needed, and
    /// flag bits 1 and 2 (pyramids ready) have no counterpart. Bit 4 reads 'to' as the first guess.
    /// </summary>
    public static void cvCalcOpticalFlowPyrLK(IntPtr prev, IntPtr cur, IntPtr prevPyr, IntPtr curPyr,
        CvPoint2D32f[] from, CvPoint2D32f[] to, int count, CvSize win, int level,
        byte[] status, float[] error, CvTermCriteria criteria, int flags)
    {
        Point2f[] prevPts = new Point2f[count];
        Point2f[] nextPts = new Point2f[count];
        for (int i = 0; i < count; i++)
        {
            prevPts[i] = new Point2f(from[i].x, from[i].y);
            nextPts[i] = new Point2f(to[i].x, to[i].y);
        }

        byte[] found;
        float[] err;
        Cv2.CalcOpticalFlowPyrLK(CvImageWrapper.FromHandle(prev), CvImageWrapper.FromHandle(cur),
            prevPts, ref nextPts, out found, out err,
            new Size(2 * win.Width + 1, 2 * win.Height + 1), level,
            new TermCriteria((CriteriaTypes) criteria.type, criteria.maxIter, criteria.epsilon),
            (OpticalFlowFlags) (flags & 4));

        for (int i = 0; i < count; i++)
        {
            to[i] = new CvPoint2D32f(nextPts[i].X, nextPts[i].Y);
            if (status != null)
                status[i] = found[i];
            if (error != null)
                error[i] = err[i];
        }
    }

    /// <summary>
    /// Loads a Haar cascade; IntPtr.Zero when the file is not one.
    /// </summary>
    public static IntPtr cvLoad(string path, IntPtr memstorage, IntPtr name, IntPtr realName)
    {
        try
        {
            CascadeClassifier cascade = new CascadeClassifier(path);
            if (cascade.Empty())
                return IntPtr.Zero;
            return GCHandle.ToIntPtr(GCHandle.Alloc(cascade));
        }
        catch (OpenCVException)
        {
            return IntPtr.Zero;
        }
    }

    /// <summary>
    /// A storage is the list of the unmanaged blocks it handed out.
    /// </summary>
    public static IntPtr cvCreateMemStorage(int blockSize)
    {
        return GCHandle.ToIntPtr(GCHandle.Alloc(new List<IntPtr>()));
    }

    public static void cvClearMemStorage(IntPtr storage)
    {
        List<IntPtr> blocks = (List<IntPtr>) GCHandle.FromIntPtr(storage).Target;
        foreach (IntPtr block in blocks)
            Marshal.FreeHGlobal(block);
        blocks.Clear();
    }

    /// <summary>
    /// Flag 1 is DoCannyPruning. The sequence and its rectangles live in the storage.
    /// </summary>
    public static CvSeq* cvHaarDetectObjects(IntPtr img, CvHaarClassifierCascade* cascade,
        CvMemStorage* storage, double scale, int minNeighbors, int flags, CvSize min)
    {
        CascadeClassifier classifier = (CascadeClassifier) GCHandle.FromIntPtr((IntPtr) cascade).Target;
        Rect[] found = classifier.DetectMultiScale(CvImageWrapper.FromHandle(img), scale, minNeighbors,
            (HaarDetectionTypes) flags, new Size(min.Width, min.Height));

        IntPtr block = Marshal.AllocHGlobal(sizeof(CvSeq) + found.Length * sizeof(CvRect));
        ((List<IntPtr>) GCHandle.FromIntPtr((IntPtr) storage).Target).Add(block);

        CvSeq* seq = (CvSeq*) block;
        seq->total = found.Length;
        seq->elements = (CvRect*) (seq + 1);
        for (int i = 0; i < found.Length; i++)
        {
            seq->elements[i].x = found[i].X;
            seq->elements[i].y = found[i].Y;
            seq->elements[i].width = found[i].Width;
            seq->elements[i].height = found[i].Height;
        }
        return seq;
    }

    public static IntPtr cvGetSeqElem(CvSeq* seq, int index)
    {
        return (IntPtr) (seq->elements + index);
    }
}
