using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SecuGen.FDxSDKPro.Windows;
using Xunit;

namespace HamsterFingerprintReader.Tests {
    /// <summary>
    /// Runs the view model as the window creates it, with the stand-in scanner fed a file. The
    /// tests share singletons and an environment variable, so they stay in one class, one at a time.
    /// </summary>
    public class MainViewModelTests : IDisposable {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _scannerImage;

        public MainViewModelTests() {
            Directory.CreateDirectory(_folder);
            _scannerImage = Path.Combine(_folder, "scanner.raw");
            Environment.SetEnvironmentVariable("SECUGEN_STUB_IMAGE", _scannerImage);
            FilePaths.Instance.SavePath = Path.Combine(_folder, "fingerprint.png");
            // The exception log sits in the folder, so the unwritable-path test can find it.
            Logger.Instance.ExceptionPath = Path.Combine(_folder, "exceptions.txt");
        }

        public void Dispose() {
            Environment.SetEnvironmentVariable("SECUGEN_STUB_IMAGE", null);
            // Nulls the shared singletons, so that this test's paths and view model are not left
            // in them.
            FilePaths.Instance = null;
            Logger.Instance = null;
            HandleInfo.Instance = null;
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A view model whose scanner holds a 260 x 300 image in which byte n is n % 256.
        /// </summary>
        private MainViewModel ViewModelWithFinger() {
            var sensor = new byte[260 * 300];
            // The cast keeps the low 8 bits, so byte n holds n % 256. Byte 262, for example, holds
            // 6.
            for (var n = 0; n < sensor.Length; n++) { sensor[n] = (byte) n; }
            File.WriteAllBytes(_scannerImage, sensor);
            return new MainViewModel();
        }

        [Fact]
        public void CaptureBuildsTheImageFromTheSensorBytes() {
            var viewModel = ViewModelWithFinger();
            viewModel.CaptureCommand.Execute(null);
            var image = (Bitmap) viewModel.Fingerprint.Image;
            Assert.Equal(new Size(260, 300), image.Size);
            // Pixel (2, 1) is row 1, column 2, which is sensor index 1 * 260 + 2 = 262, a gray of
            // 6 in every channel.
            Assert.Equal(Color.FromArgb(262 % 256, 262 % 256, 262 % 256).ToArgb(), image.GetPixel(2, 1).ToArgb());
            Assert.Equal(FilePaths.Instance.SavePath, viewModel.Fingerprint.FilePath);
        }

        [Fact]
        public void WithNoDeviceSubmitCantExecuteAndCaptureTellsWhy() {
            // No scanner file has been written, so opening the device fails.
            var viewModel = new MainViewModel();
            Assert.True(viewModel.Error);
            Assert.Equal(ErrorConsts.GetErrorString((int) SGFPMError.ERROR_DEVICE_NOT_FOUND), viewModel.Status);
            Assert.False(viewModel.SubmitCommand.CanExecute(null));
            viewModel.CaptureCommand.Execute(null);
            Assert.Equal(ErrorConsts.GetErrorString((int) SGFPMError.ERROR_DEVICE_NOT_FOUND), viewModel.Status);
            // Fingerprint itself exists, but a failed capture leaves it without an image.
            Assert.Null(viewModel.Fingerprint.Image);
        }

        [Fact]
        public void AWrongSizedImageKeepsTheEarlierFingerprint() {
            var viewModel = ViewModelWithFinger();
            viewModel.CaptureCommand.Execute(null);
            var earlier = viewModel.Fingerprint;
            // 100 bytes is not 260 * 300 = 78000, so GetImage returns the wrong-image error.
            File.WriteAllBytes(_scannerImage, new byte[100]);
            viewModel.CaptureCommand.Execute(null);
            Assert.Equal(ErrorConsts.GetErrorString((int) SGFPMError.ERROR_WRONG_IMAGE), viewModel.Status);
            // Same, not Equal: the failed capture must not replace the Fingerprint object.
            Assert.Same(earlier, viewModel.Fingerprint);
        }

        [Fact]
        public void SaveWritesTheCapturedImageToSavePath() {
            var viewModel = ViewModelWithFinger();
            viewModel.CaptureCommand.Execute(null);
            Assert.True(viewModel.HamsterModel.SaveImage());
            Assert.Contains(FilePaths.Instance.SavePath, viewModel.Status);
            using (var saved = new Bitmap(FilePaths.Instance.SavePath)) {
                Assert.Equal(ImageFormat.Png, saved.RawFormat);
                Assert.Equal(262 % 256, saved.GetPixel(2, 1).R);
            }
        }

        [Fact]
        public void SaveFailsBeforeACaptureWithNoSavePathAndToAPathThatCantBeWritten() {
            var viewModel = ViewModelWithFinger();
            // Saving before any capture fails with a prompt and writes no file.
            Assert.False(viewModel.HamsterModel.SaveImage());
            Assert.Equal("Please capture an image before submitting.", viewModel.Status);
            Assert.False(File.Exists(FilePaths.Instance.SavePath));

            // With no save path, the message shows an empty path in quotes.
            FilePaths.Instance.SavePath = null;
            viewModel.CaptureCommand.Execute(null);
            Assert.False(viewModel.HamsterModel.SaveImage());
            Assert.Equal("An error occured while saving file to: ''", viewModel.Status);

            // The folder "missing" is never created, so the save throws. The test expects the
            // failure in Status and the exception written to the log.
            FilePaths.Instance.SavePath = Path.Combine(_folder, "missing", "fingerprint.png");
            viewModel.CaptureCommand.Execute(null);
            Assert.False(viewModel.HamsterModel.SaveImage());
            Assert.StartsWith("An error occured while saving: ", viewModel.Status);
            Assert.True(File.Exists(Logger.Instance.ExceptionPath));
        }

        [Fact]
        public void TheFingerOnMessageCapturesAndFingerOffDoesNot() {
            var viewModel = ViewModelWithFinger();
            var handled = false;
            var message = (int) SGFPMMessages.DEV_AUTOONEVENT;
            // No window exists here, so the message goes straight to HandleInfo's WndProc. Only a
            // FINGER_ON wParam should trigger a capture.
            HandleInfo.Instance.WndProc(IntPtr.Zero, message, new IntPtr((int) SGFPMAutoOnEvent.FINGER_OFF), IntPtr.Zero, ref handled);
            Assert.Null(viewModel.Fingerprint.Image);
            HandleInfo.Instance.WndProc(IntPtr.Zero, message, new IntPtr((int) SGFPMAutoOnEvent.FINGER_ON), IntPtr.Zero, ref handled);
            Assert.NotNull(viewModel.Fingerprint.Image);
        }
    }
}
