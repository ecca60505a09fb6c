// Stand-in for the document scanner SDK's camera view (Net.Doo.Snap.Camera.ScanbotCameraView,
// IPictureCallback, ICameraOpenCallback): the live camera preview, a FrameLayout that holds the
// overlays. StartPreview and OnResume open the camera (unless the device was started with the
// camera permission denied), report it on the main thread and run the preview; OnPause releases
// the camera. TakePicture, while the preview runs, shoots the picture in front of the camera
// (see DevicePictures) and hands its JPEG bytes to each picture callback on a background thread,
// as a phone camera does; the shot counts as work in flight until the app starts the preview
// again or releases the camera, as a phone's preview stays stopped after a shot until then. Flash and focus mode are kept; the device's screen shows whether the
// preview runs and the flash is on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidStandIn;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using StandIns;

namespace Net.Doo.Snap.Camera
{
    public interface IPictureCallback
    {
        void OnPictureTaken(byte[] image, int orientation);
    }

    public interface ICameraOpenCallback
    {
        void OnCameraOpened();
    }

    public class ScanbotCameraView : FrameLayout
    {
        private const string Tag = "ScanbotCameraView";

        private readonly object gate = new object();
        private readonly List<IPictureCallback> pictureCallbacks = new List<IPictureCallback>();
        private ICameraOpenCallback cameraOpenCallback;
        private bool cameraOpen;
        private bool previewRunning;
        private int previewStarts;
        private bool takingPicture;
        private bool shotAwaitingPreview;
        private bool flash;
        private bool continuousFocus;

        public ScanbotCameraView(Context context) : base(context)
        {
        }

        public ScanbotCameraView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Raised, on the calling thread, each time the preview goes from stopped to running.
        /// </summary>
        internal event Action PreviewStarted;

        /// <summary>
        /// Raised on the camera's thread once every picture callback has had a shot.
        /// </summary>
        internal event Action PictureDelivered;

        /// <summary>
        /// How many times the preview has gone from stopped to running.
        /// </summary>
        internal int PreviewStarts
        {
            get
            {
                lock (gate)
                {
                    return previewStarts;
                }
            }
        }

        internal bool PreviewRunning
        {
            get
            {
                lock (gate)
                {
                    return previewRunning;
                }
            }
        }

        public void AddPictureCallback(IPictureCallback callback)
        {
            lock (gate)
            {
                if (callback != null && !pictureCallbacks.Contains(callback))
                {
                    pictureCallbacks.Add(callback);
                }
            }
        }

        public void SetCameraOpenCallback(ICameraOpenCallback callback)
        {
            lock (gate)
            {
                cameraOpenCallback = callback;
            }
        }

        /// <summary>
        /// Acquires the camera again and runs the preview, as after the activity comes back.
        /// </summary>
        public void OnResume()
        {
            StartPreview();
        }

        /// <summary>
        /// Releases the camera; the preview stops with it.
        /// </summary>
        public void OnPause()
        {
            lock (gate)
            {
                previewRunning = false;
                cameraOpen = false;
            }
            EndShot();
        }

        public void StartPreview()
        {
            EndShot();
            if (!OpenCamera())
            {
                return;
            }
            bool started;
            lock (gate)
            {
                started = !previewRunning;
                previewRunning = true;
                if (started)
                {
                    previewStarts++;
                }
            }
            if (started)
            {
                PreviewStarted?.Invoke();
            }
        }

        public void StopPreview()
        {
            lock (gate)
            {
                previewRunning = false;
            }
        }

        public void ContinuousFocus()
        {
            lock (gate)
            {
                continuousFocus = true;
            }
        }

        public void UseFlash(bool useFlash)
        {
            lock (gate)
            {
                flash = useFlash;
            }
        }

        /// <summary>
        /// Shoots when the camera is open with its preview running and no other shot is under
        /// way. Focusing first (acquireFocus) takes no extra time here.
        /// </summary>
        public void TakePicture(bool acquireFocus)
        {
            IPictureCallback[] callbacks;
            lock (gate)
            {
                if (!cameraOpen || !previewRunning || takingPicture)
                {
                    return;
                }
                takingPicture = true;
                callbacks = pictureCallbacks.ToArray();
            }

            PendingWork.Begin();
            Task.Run(() =>
            {
                bool delivered = false;
                try
                {
                    Shoot(callbacks, out delivered);
                }
                finally
                {
                    if (!delivered)
                    {
                        PendingWork.End();
                    }
                }
            });
        }

        /// <summary>
        /// The app is done with the last shot: it started the preview again or released the camera.
        /// </summary>
        private void EndShot()
        {
            lock (gate)
            {
                if (!shotAwaitingPreview)
                {
                    return;
                }
                shotAwaitingPreview = false;
            }
            PendingWork.End();
        }

        /// <summary>
        /// Takes the picture in front of the camera and hands it to the callbacks; then the
        /// camera sees the next picture. Delivered: a picture was handed on, and the shot ends
        /// with EndShot.
        /// </summary>
        private void Shoot(IPictureCallback[] callbacks, out bool delivered)
        {
            byte[] jpeg;
            try
            {
                string picture = DevicePictures.TakeFrame();
                jpeg = picture == null ? null : ReadAsJpeg(picture);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, "could not take a picture: " + ex.Message);
                jpeg = null;
            }

            delivered = jpeg != null;
            if (jpeg != null)
            {
                lock (gate)
                {
                    shotAwaitingPreview = true;
                }
                foreach (IPictureCallback callback in callbacks)
                {
                    try
                    {
                        callback.OnPictureTaken(jpeg, 0);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(Tag, "picture callback failed: " + ex);
                    }
                }
            }

            lock (gate)
            {
                takingPicture = false;
            }
            if (jpeg != null)
            {
                PictureDelivered?.Invoke();
            }
        }

        /// <summary>
        /// Opens the camera if it is closed and the camera permission is granted, and then tells
        /// the camera-open callback on the main thread. Returns whether the camera is open.
        /// </summary>
        private bool OpenCamera()
        {
            if (Phone.CameraDenied)
            {
                return false;
            }
            ICameraOpenCallback callback;
            lock (gate)
            {
                if (cameraOpen)
                {
                    return true;
                }
                cameraOpen = true;
                callback = cameraOpenCallback;
            }
            if (callback != null)
            {
                Post(() => callback.OnCameraOpened());
            }
            return true;
        }

        public override string DeviceDescription()
        {
            lock (gate)
            {
                string state = !cameraOpen ? "camera closed" : previewRunning ? "camera preview" : "camera preview stopped";
                return flash ? state + ", flash on" : state;
            }
        }

        private static byte[] ReadAsJpeg(string picture)
        {
            string extension = Path.GetExtension(picture).ToLowerInvariant();
            if (extension == ".jpg" || extension == ".jpeg")
            {
                return File.ReadAllBytes(picture);
            }
            using (Image image = Image.Load(picture))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, new JpegEncoder { Quality = 95 });
                return stream.ToArray();
            }
        }
    }
}
