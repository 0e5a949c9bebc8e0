/*
 * Maps scanner SDK error codes to messages for the user. Two codes get specific text, and any
 * other code is reported by its number, such as "Fingerprint reader error 12."
 */
using SecuGen.FDxSDKPro.Windows;

namespace HamsterFingerprintReader {
    /// <summary>
    /// Readable messages for the scanner SDK's error codes.
    /// </summary>
    static class ErrorConsts {
        public static string GetErrorString(int error) {
            switch ((SGFPMError) error) {
                case SGFPMError.ERROR_DEVICE_NOT_FOUND: return "Fingerprint reader not found. Please check that it is plugged in.";
                case SGFPMError.ERROR_WRONG_IMAGE: return "The captured image is not valid. Please capture again.";
                default: return "Fingerprint reader error " + error + ".";
            }
        }
    }
}
