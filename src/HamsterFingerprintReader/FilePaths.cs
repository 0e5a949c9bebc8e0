/*
 * A lazily created shared holder for the program's file locations: a settable save path, a log
 * path that falls back to a temp-folder file, and a fixed exception log path in the temp folder.
 */
using System.IO;

namespace HamsterFingerprintReader {
    class FilePaths {
        private static FilePaths _instance;
        private string _logPath;

        public static FilePaths Instance { get { return _instance ?? (_instance = new FilePaths()); } set { _instance = value; } }

        private FilePaths() { }

        public string LogPath {
            get {
                // A null or empty stored value falls back to the temp-folder file.
                if (!string.IsNullOrEmpty(_logPath)) { return _logPath; }
                return Path.Combine(Path.GetTempPath(), "HamsterFingerprintLog.txt");
            }
            set { _logPath = value; }
        }

        /// <summary>
        /// Has no default and stays null until assigned; HamsterWrapper copies it into each
        /// captured Fingerprint.
        /// </summary>
        public string SavePath { get; set; }

        public string ExceptionLogPath { get { return Path.Combine(Path.GetTempPath(), "HamsterFingerprintExceptionLog.txt"); } }
    }
}
