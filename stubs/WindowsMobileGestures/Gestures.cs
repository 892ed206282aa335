// Stand-in for Windows Mobile 6.5's Microsoft.WindowsMobile.Gestures (GestureRecognizer, GestureEventArgs,
// GestureScrollEventArgs, PhysicsEngine): only the members MenuListBox uses. On the device the
// recognizer turns the touch screen's gesture messages into events and the engine animates kinetic
// scrolling. Off the device there are no gesture messages: the recognizer never raises its events and
// the engine does not animate. MenuListBox creates them only on a Ranger 3 (SafeNativeMethods.IsRanger3).
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Gestures
{
    public class GestureEventArgs : EventArgs
    {
    }

    public class GestureScrollEventArgs : GestureEventArgs
    {
        public int Angle { get; set; }

        public int Velocity { get; set; }
    }

    public class GestureRecognizer : IDisposable
    {
        public GestureRecognizer(Control targetControl)
        {
            TargetControl = targetControl;
        }

        public Control TargetControl { get; private set; }

        public event EventHandler<GestureEventArgs> Begin;

        public event EventHandler<GestureEventArgs> End;

        public event EventHandler<GestureScrollEventArgs> Scroll;

        public void Dispose()
        {
            Begin = null;
            End = null;
            Scroll = null;
            TargetControl = null;
        }
    }

    public class PhysicsEngine : IDisposable
    {
        public Control ExtentControl { get; set; }

        public Control ViewportControl { get; set; }

        public bool AnimateXAxis { get; set; }

        public bool AnimateYAxis { get; set; }

        public int Angle { get; set; }

        public int Velocity { get; set; }

        public bool IsAnimating { get; private set; }

        public void Start()
        {
        }

        public void Stop()
        {
            IsAnimating = false;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
