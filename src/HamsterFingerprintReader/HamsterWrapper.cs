/*
 * Drives a SecuGen fingerprint reader through SGFingerPrintManager. InitializeDevice initializes
 * the SDK, opens the USB device in ANSI378 template format and reads its image size; GenerateImage
 * captures a greyscale frame into a new Fingerprint; SaveImage writes it through
 * Fingerprint.SaveImage. Failures surface as Status text and the Error flag, and each change
 * raises PropertyChanged for listeners such as MainViewModel. InitializeDevice has to run before
 * EnableAutoOnEvent or GenerateImage, because both depend on _deviceOpened and the stored
 * dimensions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using SecuGen.FDxSDKPro.Windows;

namespace HamsterFingerprintReader {
    class HamsterWrapper : INotifyPropertyChanged, IDisposable {
        // local variables
        private SGFingerPrintManager _manager;
        /// <summary>
        /// Set only by OpenDevice. It guards dimension reading, auto-on and capture.
        /// </summary>
        private bool _deviceOpened;
        /// <summary>
        /// Both stay zero until GetImageDimensions reads them from an open device; they size the
        /// capture buffer and the bitmap.
        /// </summary>
        private int _imageWidth;
        private int _imageHeight;
        private Fingerprint _fingerprint;
        private string _status;
        private bool _error;

        public HamsterWrapper() {
            Initialize();
        }

        /// <summary>
        /// Initializes variables and references
        /// </summary>
        private void Initialize() {
            _fingerprint  = new Fingerprint();
            _manager = new SGFingerPrintManager();
        }

        public void InitializeDevice() {
            ClearStatus();
            // DEV_AUTO lets the SDK pick the reader model. On failure the device is never opened,
            // so the dimensions stay zero.
            int result = _manager.Init(SGFPMDeviceName.DEV_AUTO);
            if (result != (int) SGFPMError.ERROR_NONE) {
                Status = ErrorConsts.GetErrorString(result);
                Error = true;
                return;
            }
            OpenDevice();
            GetImageDimensions();
        }

        public void EnableAutoOnEvent() {
            if (!_deviceOpened) { return; }
            // Asks the SDK to post finger-on messages to whatever window handle HandleInfo.Handle
            // holds at this moment, so that handle must be assigned first; HandleInfo.WndProc
            // turns those messages into captures.
            _manager.EnableAutoOnEvent(true, HandleInfo.Instance.Handle);
        }

        private void ClearStatus() {
            Status = string.Empty;
        }

        private void GetImageDimensions() {
            if (_deviceOpened) {
                var deviceInfo = new SGFPMDeviceInfoParam();
                _manager.GetDeviceInfo(deviceInfo);
                _imageWidth = deviceInfo.ImageWidth;
                _imageHeight = deviceInfo.ImageHeight;
            }
        }

        private void OpenDevice() {
            ClearStatus();
            var result = _manager.OpenDevice((int) SGFPMPortAddr.USB_AUTO_DETECT);
            if (result == (int) SGFPMError.ERROR_NONE) {
                _manager.SetTemplateFormat(SGFPMTemplateFormat.ANSI378);
                _deviceOpened = true;
                return;
            }
            Status = ErrorConsts.GetErrorString(result);
            _deviceOpened = false;
            Error = true;
        }

        public void GenerateImage() {
            ClearStatus();
            // Uses one byte per pixel: a 300 by 400 reader gives a 120000-byte buffer. Before a
            // successful open both sizes are zero, so the buffer is empty.
            var buffer = new byte[_imageWidth * _imageHeight];
            // Preset so that a closed device reports the device-not-found message and no capture
            // is attempted.
            var result = (int) SGFPMError.ERROR_DEVICE_NOT_FOUND;
            if (_deviceOpened) {
                result = _manager.GetImage(buffer); 
            }
            if (result == (int) SGFPMError.ERROR_NONE) {
                // A fresh Fingerprint replaces the old one, so the setter's reference check always
                // passes and PropertyChanged fires.
                Fingerprint = new Fingerprint
                {
                    Image = BuildImage(buffer),
                    FilePath = FilePaths.Instance.SavePath
                };
                return;
            }
            // Error is left unchanged here, so a failed capture changes only Status.
            Status = ErrorConsts.GetErrorString(result);
        }

        public bool SaveImage() {
            ClearStatus();
            try {
                // An image exists only after a successful GenerateImage; the Fingerprint created
                // in Initialize has none.
                if (!ImageCaptured()) {
                    Status = "Please capture an image before submitting.";
                    return false;
                }
                if (Fingerprint.SaveImage()) {
                    Status = "Successfully saved file to: '" + FilePaths.Instance.SavePath + "'";
                    return true;
                }
                Status = "An error occured while saving file to: '" + FilePaths.Instance.SavePath + "'";
                return false;
            } catch (Exception exc) {
                // Any exception from saving becomes status text plus an exception log entry, and
                // the method returns false instead of throwing.
                Status = "An error occured while saving: '" + exc.Message + "'";
                Logger.Instance.ExceptionLog(exc);
                return false;
            }
        }

        private bool ImageCaptured() {
            return Fingerprint.Image != null;
        }

        #region Properties

        public Fingerprint Fingerprint {
            get { return _fingerprint; }
            set {
                // Compares references, so assigning the same object raises no event.
                if (value == _fingerprint) { return; }
                _fingerprint = value;
                OnPropertyChanged("Fingerprint");
            }
        }

        public string Status {
            get { return _status; }
            set {
                if (value == _status) { return; }
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public bool Error {
            get { return _error; }
            set {
                if (value == _error) { return; }
                _error = value;
                OnPropertyChanged("Error");
            }
        }

        #endregion

        /// <summary>
        /// Converts the raw bytes to an image
        /// </summary>
        /// <param name="imgData">Bytes to covert</param>
        /// <returns>Internal Image</returns>
        private Image BuildImage(byte[] imgData) {
            // Pixel bytes are row-major: pixel (i, j) is at j * width + i, so with width 300,
            // pixel (2, 1) reads byte 302. Equal red, green and blue with full alpha give a grey
            // shade.
            var image = new Bitmap(_imageWidth, _imageHeight);
            for (var i = 0; i < image.Width; i++) {
                for (var j = 0; j < image.Height; j++) {
                    var pixel = imgData[j * _imageWidth + i];
                    image.SetPixel(i, j, Color.FromArgb(pixel, pixel, pixel));
                }
            }
            return image;
        }

        #region INotifyPropertyChanged & IDisposable

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName) {
            var handler = PropertyChanged;
            // Copying the delegate first means a handler removed between the check and the call is
            // not invoked as null.
            if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); }
        }

        public void Dispose() {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private bool isDisposed;
        /// <summary>
        /// Closes the device and drops the manager only once; later calls find isDisposed set and
        /// do nothing. isDisposing is not consulted.
        /// </summary>
        public void Dispose(bool isDisposing) {
            if (!isDisposed) {
                if (_manager != null) {
                    _manager.CloseDevice();
                    _manager = null;
                }
            }
            isDisposed = true;
        }

        #endregion
    }
}
