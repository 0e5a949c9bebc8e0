using System.Windows;

namespace HampsterFingerprintReader {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App {
        /// <summary>
        /// Startup runs through StartupUri in App.xaml, which opens MainWindow.
        /// </summary>
        public App() { }
    }
}
