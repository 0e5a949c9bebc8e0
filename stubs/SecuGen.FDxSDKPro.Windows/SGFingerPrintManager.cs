// Stand-in for the scanner maker's SDK (SecuGen.FDxSDKPro.Windows), a device's driver library that
// no package registry serves. It has only the members that the program calls. Its attached scanner
// is a file: a raw 8-bit grayscale image, row-major, 260 x 300, named by the environment variable
// SECUGEN_STUB_IMAGE.
using System;
using System.IO;

namespace SecuGen.FDxSDKPro.Windows {
    public enum SGFPMDeviceName { DEV_AUTO = 0xFF }

    public enum SGFPMPortAddr { USB_AUTO_DETECT = 0x255 }

    public enum SGFPMTemplateFormat { ANSI378 = 0x0100 }

    public enum SGFPMError { ERROR_NONE = 0, ERROR_DEVICE_NOT_FOUND = 55, ERROR_WRONG_IMAGE = 57 }

    public enum SGFPMMessages { DEV_AUTOONEVENT = 0x8100 }

    public enum SGFPMAutoOnEvent { FINGER_OFF = 0, FINGER_ON = 1 }

    public class SGFPMDeviceInfoParam {
        public int ImageWidth;
        public int ImageHeight;
    }

    public class SGFingerPrintManager {
        private const int SensorWidth = 260;
        private const int SensorHeight = 300;
        private string _imagePath;

        public int Init(SGFPMDeviceName devName) {
            return (int) SGFPMError.ERROR_NONE;
        }

        public int OpenDevice(int devId) {
            _imagePath = Environment.GetEnvironmentVariable("SECUGEN_STUB_IMAGE");
            return (int) (File.Exists(_imagePath) ? SGFPMError.ERROR_NONE : SGFPMError.ERROR_DEVICE_NOT_FOUND);
        }

        public int SetTemplateFormat(SGFPMTemplateFormat format) {
            return (int) SGFPMError.ERROR_NONE;
        }

        public int GetDeviceInfo(SGFPMDeviceInfoParam info) {
            info.ImageWidth = SensorWidth;
            info.ImageHeight = SensorHeight;
            return (int) SGFPMError.ERROR_NONE;
        }

        public int GetImage(byte[] buffer) {
            var image = File.ReadAllBytes(_imagePath);
            if (image.Length != SensorWidth * SensorHeight) { return (int) SGFPMError.ERROR_WRONG_IMAGE; }
            image.CopyTo(buffer, 0);
            return (int) SGFPMError.ERROR_NONE;
        }

        public int EnableAutoOnEvent(bool enable, int windowHandle) {
            return (int) SGFPMError.ERROR_NONE;
        }

        public int CloseDevice() {
            return (int) SGFPMError.ERROR_NONE;
        }
    }
}
