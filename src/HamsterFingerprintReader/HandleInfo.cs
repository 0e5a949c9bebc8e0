using System;

namespace HamsterFingerprintReader {
    /// <summary>
    /// Process-wide holder of the window handle used by EnableAutoOnEvent and of the current
    /// MainViewModel. The Instance setter allows replacing it.
    /// </summary>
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
    }
}
