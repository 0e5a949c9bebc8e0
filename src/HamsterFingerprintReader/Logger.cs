/*
 * Writes status words and exception reports through a lazily created shared instance. Path and
 * ExceptionPath are copied from FilePaths once, at construction, and can be reassigned later.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;

namespace HamsterFingerprintReader {
    class Logger {
        private static Logger _instance;

        public static Logger Instance { get { return _instance ?? (_instance = new Logger()); } set { _instance = value; } }

        private Logger() {
            Path = FilePaths.Instance.LogPath;
            ExceptionPath = FilePaths.Instance.ExceptionLogPath;
        }

        public string Path { get; set; }
        public string ExceptionPath { get; set; }

        public void Log(string info) {
            try {
                // An emptied Path is refilled from FilePaths, whose getter falls back to the temp
                // file, so the write normally proceeds.
                if (string.IsNullOrEmpty(Path)) { Path = FilePaths.Instance.LogPath; }
                if (!string.IsNullOrEmpty(Path)) {
                    // FileMode.Create truncates, so each call replaces the whole file with just
                    // this text, for example "SKIPPED".
                    using (var fs = new FileStream(Path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) {
                        foreach (var b in GetBytes(info)) { fs.WriteByte(b); }
                        fs.Flush();
                    }
                }
            } catch (Exception ex) {
                // A failed write is shown to the user and then recorded in the exception log.
                MessageBox.Show(ex.Message);
                ExceptionLog(ex);
            }
        }

        /// <summary>
        /// Exception logging
        /// </summary>
        /// <param name="exception">The exception to log</param>
        public void ExceptionLog(Exception exception) {
            try {
                var log = $"{DateTime.Now}" + Environment.NewLine + $"{exception.Message}" + Environment.NewLine + $"{exception.Source}" + Environment.NewLine + $"{exception.StackTrace}" + Environment.NewLine + Environment.NewLine;
                File.AppendAllText(ExceptionPath, log);
            } catch { }
        }

        #region Private

        private static byte[] GetBytes(string str) {
            // ASCII encoding turns any non-ASCII character into '?'.
            return Encoding.ASCII.GetBytes(str);
        }

        #endregion
    }
}
