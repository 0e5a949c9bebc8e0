/*
 * Backs the capture window. It creates a HamsterWrapper, mirrors the wrapper's Fingerprint, Status
 * and Error into its own bindable properties, and exposes capture, submit, skip and cancel
 * commands. A finger placed on the reader reaches capture through HandleInfo's event, so no button
 * press is needed. Submit, skip and cancel each write one word to the log file (SUCCESS, SKIPPED
 * or CANCELLED) and then shut the application down.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace HamsterFingerprintReader {
    class MainViewModel : INotifyPropertyChanged {
        // Variables
        private Fingerprint _fingerprint;
        private CommandHandler _captureCommand;
        private CommandHandler _submitCommand;
        private CommandHandler _skipCommand;
        private CommandHandler _cancelCommand;
        private HamsterWrapper _hamsterModel;
        private string _status;
        private bool _isLoadingData;
        private bool _error;

        #region Properties

        public Fingerprint Fingerprint {
            get { return _fingerprint; }
            set {
                if (value == _fingerprint) { return; }
                _fingerprint = value;
                OnPropertyChanged("Fingerprint");
            }
        }

        public bool IsLoadingData {
            get { return _isLoadingData; }
            set {
                if (value == _isLoadingData) { return; }
                _isLoadingData = value;
                OnPropertyChanged("IsLoadingData");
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
            // Unlike the other properties, this setter raises no PropertyChanged; SubmitCommand's
            // predicate reads the value directly whenever it is queried.
            set { _error = value; }
        }

        public HamsterWrapper HamsterModel {
            get { return _hamsterModel; }
            set { _hamsterModel = value; }
        }

        #endregion

        #region Commands

        public CommandHandler CaptureCommand {
            // Each command is built on first access and then reused; capture is always enabled.
            get { return _captureCommand ?? (_captureCommand = new CommandHandler(OnCaptureCommand, param => true)); }
        }

        private void OnCaptureCommand(object obj) {
            try {
                IsLoadingData = true;
                // Null only when Initialize threw before the wrapper was assigned.
                if (_hamsterModel != null) {
                    // Results arrive through the wrapper's PropertyChanged, not through a return
                    // value.
                    _hamsterModel.GenerateImage();
                }
            } catch (Exception exc) {
                Logger.Instance.ExceptionLog(exc);
            }
        }

        public CommandHandler SubmitCommand {
            // Disabled while Error is true, which an SDK init or device-open failure sets.
            get { return _submitCommand ?? (_submitCommand = new CommandHandler(OnSubmitCommand, param => !Error)); }
        }

        private void OnSubmitCommand(object obj) {
            try {
                // Shuts down only after a successful save. A false result leaves the window open,
                // with the wrapper's status message mirrored here.
                if (_hamsterModel != null && _hamsterModel.SaveImage()) {
                    Logger.Instance.Log("SUCCESS");
                    // The log is written before Shutdown so the outcome is on disk before the
                    // application exits.
                    Application.Current.Shutdown();
                }
            } catch (Exception exc) {
                Status = "An Error occured while submitting image. See log for details.";
                Logger.Instance.ExceptionLog(exc);
            }
        }

        public CommandHandler SkipCommand {
            get { return _skipCommand ?? (_skipCommand = new CommandHandler(OnSkipCommand, param => true)); }
        }

        private void OnSkipCommand(object obj) {
            try {
                Logger.Instance.Log("SKIPPED");
                Application.Current.Shutdown();
            } catch (Exception exc) {
                Status = "An error occcured while skipping. See log for details.";
                Logger.Instance.ExceptionLog(exc);
            }
        }

        public CommandHandler CancelCommand {
            get { return _cancelCommand ?? (_cancelCommand = new CommandHandler(OnCancelCommand, param => true)); }
        }

        private void OnCancelCommand(object obj) {
            try {
                Logger.Instance.Log("CANCELLED");
                Application.Current.Shutdown();
            } catch (Exception exc) {
                Status = "An error occcured while canceling. See log for details.";
                Logger.Instance.ExceptionLog(exc);
            }
        }

        #endregion

        // Constructor
        public MainViewModel() {
            Initialize();
        }

        private void Initialize() {
            try {
                // Registered first so that HandleInfo can reach this view model.
                HandleInfo.Instance.MainViewModel = this;
                // The scanner's finger-on message, through the window's hook, captures.
                HandleInfo.Instance.HandleCalled += (sender, e) => CaptureCommand.Execute(null);
                _hamsterModel = new HamsterWrapper();
                // Subscribing before InitializeDevice lets the Status and Error from an init or
                // open failure reach this view model.
                _hamsterModel.PropertyChanged += HamsterModelPropertyChanged;
                _hamsterModel.InitializeDevice();
            } catch (Exception exc) {
                // An exception from wrapper construction or device setup disables submit and shows
                // its message.
                Error = true;
                Status = exc.Message;
                Logger.Instance.ExceptionLog(exc);
            }
        }

        /// <summary>
        /// Listens for a change to the HamsterModel object.
        /// </summary>
        /// <param name="sender">The object that triggered this event</param>
        /// <param name="e">The EventArgs variables</param>
        void HamsterModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Copies all three values on any change, whatever property name was raised; the
            // Fingerprint and Status setters skip values that have not changed.
            Fingerprint = _hamsterModel.Fingerprint;
            Status = _hamsterModel.Status;
            Error = _hamsterModel.Error;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName) {
            var handler = PropertyChanged;
            if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); }
        }

        #endregion
    }
}
