/*
 * Runs the feature detector of a live MainForm on two frames. On an all-black 640x480 RGB buffer,
 * FindEye must fail and leave its ref point untouched. On a frame read through Camera from a face
 * picture, the point it finds must fall inside one of the detected face rectangles, which
 * FaceSequence reads from a private field. Each test gets a new form, and Dispose releases it.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using CameraMouse.UserInterface;
using Xunit;

namespace CameraMouse.Tests
{
    public class FeatureDetectorTests : IDisposable
    {
        private const string FacePicture = "/usr/share/matplotlib/mpl-data/sample_data/grace_hopper.jpg";

        // the window first, as in the program: Mono's Windows Forms loads GTK 2, which must come
        // before OpenCV's GTK 3
        private readonly MainForm form = new MainForm();

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// The faces DetectFace found, in the shrunken image's coordinates. Read through IL:
        /// Mono's FieldInfo.GetValue crashes on a pointer field.
        /// </summary>
        private static IntPtr FaceSequence(FeatureDetector detector)
        {
            // The final true lets the method skip visibility checks so it can load the private
            // field, and the owner type ties it to FeatureDetector.
            DynamicMethod read = new DynamicMethod("ReadFaces", typeof(IntPtr), new[] { typeof(FeatureDetector) }, typeof(FeatureDetector), true);
            ILGenerator il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, typeof(FeatureDetector).GetField("_pFaceRectSeq", BindingFlags.NonPublic | BindingFlags.Instance));
            il.Emit(OpCodes.Ret);
            return (IntPtr) read.Invoke(null, new object[] { detector });
        }

        [Fact]
        public void BlankFrameHasNoEye()
        {
            IntPtr frame = Marshal.AllocHGlobal(640 * 480 * 3);
            // AllocHGlobal does not clear the memory, so zeros are copied in to make the frame all
            // black.
            Marshal.Copy(new byte[640 * 480 * 3], 0, frame, 640 * 480 * 3);
            OpenCV.CvPoint2D32f p = new OpenCV.CvPoint2D32f(1, 2);

            Assert.False(form.featureDetector.FindEye(new OpenCV.CvImageWrapper(frame, 640, 480), ref p));
            // x is still 1 after the failed search, which shows FindEye did not write the point
            // when it returned false.
            Assert.Equal(1, p.x);
            Marshal.FreeHGlobal(frame);
        }

        [Fact]
        public unsafe void FaceFrameHasAnEyeInsideTheFace()
        {
            using (Camera camera = new Camera(FacePicture, "640x480"))
            {
                OpenCV.CvPoint2D32f p = new OpenCV.CvPoint2D32f();

                Assert.True(form.featureDetector.FindEye(new OpenCV.CvImageWrapper(camera.NextFrame(), 640, 480), ref p));

                OpenCV.CvSeq* faces = (OpenCV.CvSeq*) FaceSequence(form.featureDetector);
                bool inside = false;
                for (int i = 0; i < faces->total; i++)
                {
                    OpenCV.CvRect* face = (OpenCV.CvRect*) OpenCV.cvGetSeqElem(faces, i);
                    // The eye point is compared with each rectangle after its edges are scaled by
                    // 1.1, and inside becomes true if any one rectangle contains it.
                    inside |= p.x > face->x * 1.1 && p.x < (face->x + face->width) * 1.1 &&
                              p.y > face->y * 1.1 && p.y < (face->y + face->height) * 1.1;
                }
                Assert.True(inside);
            }
        }
    }
}
