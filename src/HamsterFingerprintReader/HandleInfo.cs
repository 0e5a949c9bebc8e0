/*
 * A lazily created shared bridge between the window's message hook and the view model: WndProc
 * turns the scanner's finger-on message into the HandleCalled event, and Handle holds the window
 * handle passed to the SDK for auto-on notifications.
 */
using System;
using SecuGen.FDxSDKPro.Windows;

namespace HamsterFingerprintReader {
    public delegate void WndProcEventHandler(object sender, EventArgs e);

    class HandleInfo {
        private static HandleInfo _instance;
        public MainViewModel MainViewModel { get; set; }
        public int Handle { get; set; }

        public static HandleInfo Instance { get { return _instance ?? (_instance = new HandleInfo()); } set { _instance = value; } }

        private HandleInfo() { }

        public event WndProcEventHandler HandleCalled;
        protected virtual void OnHandleCalled(EventArgs e) {
            if (HandleCalled != null) { HandleCalled(this, e); }
        }

        /// <summary>
        /// The window's message hook (HwndSourceHook): the SDK's finger-on message raises HandleCalled.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            if (msg == (int) SGFPMMessages.DEV_AUTOONEVENT && wParam.ToInt32() == (int) SGFPMAutoOnEvent.FINGER_ON) {
                OnHandleCalled(EventArgs.Empty);
            }
            // Returns zero and leaves handled unchanged, so every message, the finger-on one
            // included, still goes on to normal processing.
            return IntPtr.Zero;
        }
    }
}
