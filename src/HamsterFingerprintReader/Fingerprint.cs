using System.Drawing;

namespace HamsterFingerprintReader {
    /// <summary>
    /// A captured fingerprint image and the path it is saved to.
    /// </summary>
    class Fingerprint {
        public Image Image { get; set; }
        public string FilePath { get; set; }

        /// <summary>
        /// Writes Image to FilePath as PNG. Returns false, writing nothing, when there is no FilePath.
        /// </summary>
        public bool SaveImage() {
            if (string.IsNullOrEmpty(FilePath)) { return false; }
            Image.Save(FilePath);
            return true;
        }
    }
}
