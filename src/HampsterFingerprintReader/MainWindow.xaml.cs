using System;
using System.Windows;
using System.Windows.Interop;

namespace HamsterFingerprintReader {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow {
        private readonly MainViewModel _viewModel;

        /// <summary>
        /// The calling program passes the image's save path and, optionally, the outcome log's path.
        /// They are set before the view model exists, since Logger reads LogPath once.
        /// </summary>
        public MainWindow() {
            var args = Environment.GetCommandLineArgs();
            if (args.Length > 1) { FilePaths.Instance.SavePath = args[1]; }
            if (args.Length > 2) { FilePaths.Instance.LogPath = args[2]; }
            InitializeComponent();
            DataContext = _viewModel = new MainViewModel();
        }

        /// <summary>
        /// Auto-capture needs the window's handle, which exists from here on.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e) {
            base.OnSourceInitialized(e);
            var source = (HwndSource) PresentationSource.FromVisual(this);
            HandleInfo.Instance.Handle = source.Handle.ToInt32();
            source.AddHook(HandleInfo.Instance.WndProc);
            if (_viewModel.HamsterModel != null) { _viewModel.HamsterModel.EnableAutoOnEvent(); }
        }

        protected override void OnClosed(EventArgs e) {
            if (_viewModel.HamsterModel != null) { _viewModel.HamsterModel.Dispose(); }
            base.OnClosed(e);
        }
    }
}
