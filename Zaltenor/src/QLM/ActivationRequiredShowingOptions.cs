/*
 * Holds the settings for an activation-required prompt: a message, an additional-message-only
 * flag, a cancel-send-mode flag, and auto-close with its timeout. Every constructor passes its
 * arguments to init, which stores all five values, and fills any argument it omits with a default.
 * The properties read and overwrite the same fields afterwards with no checks.
 */
using QlmLicenseLib;
using Zaltenor.LP;
using Zaltenor.Toys;

namespace QLM {
	//----------------------------------------------------------------------------------------
	public class ActivationRequiredShowingOptions {
		#region CLASS


		private string _Message;
		private bool _AdditionalMessageOnly;
		private bool _CancelSendMode;
		private bool _AutoCloseWindow;
		private int _AutoCloseWindowTimeout;


		#region CONSTRUCTTORS


		/// <summary>
		/// With no arguments, the message is empty, all three flags are false and the timeout is 0.
		/// </summary>
		public ActivationRequiredShowingOptions() {
			init(string.Empty, false, false, false, 0);
		}

		public ActivationRequiredShowingOptions(string message, bool additionalMessageOnly) {
			init(message, additionalMessageOnly, false, false, 0);
		}

		public ActivationRequiredShowingOptions(string message, bool additionalMessageOnly, bool cancelSendMode) {
			init(message, additionalMessageOnly, cancelSendMode, false, 0);
		}

		/// <summary>
		/// This overload sets the timeout to 10 even when autoCloseWindow is false; the
		/// five-argument overload lets the caller choose it.
		/// </summary>
		public ActivationRequiredShowingOptions(string message, bool additionalMessageOnly, bool cancelSendMode, bool autoCloseWindow) {
			init(message, additionalMessageOnly, cancelSendMode, autoCloseWindow, 10);
		}

		public ActivationRequiredShowingOptions(string message, bool additionalMessageOnly, bool cancelSendMode, bool autoCloseWindow, int autoCloseWindowTimeout) {
			init(message, additionalMessageOnly, cancelSendMode, autoCloseWindow, autoCloseWindowTimeout);
		}


		/// <summary>
		/// Every constructor assigns the fields through this one method. No value is validated, so
		/// a null message or a negative timeout is stored as given.
		/// </summary>
		private void init(string message, bool additionalMessageOnly, bool cancelSendMode, bool autoCloseWindow, int autoCloseWindowTimeout) {
			_Message = message;
			_AdditionalMessageOnly = additionalMessageOnly;
			_CancelSendMode = cancelSendMode;
			_AutoCloseWindow = autoCloseWindow;
			_AutoCloseWindowTimeout = autoCloseWindowTimeout;
		}


		#endregion
		#region PROPERTIES


		public string Message {
			get { return _Message; }
			set { _Message = value; }
		}


		public bool AdditionalMessageOnly {
			get { return _AdditionalMessageOnly; }
			set { _AdditionalMessageOnly = value; }
		}


		public bool CancelSendMode {
			get { return _CancelSendMode; }
			set { _CancelSendMode = value; }
		}


		public bool AutoCloseWindow {
			get { return _AutoCloseWindow; }
			set { _AutoCloseWindow = value; }
		}


		/// <summary>
		/// Stored whether or not AutoCloseWindow is true; nothing in this class ties the two values
		/// together.
		/// </summary>
		public int AutoCloseWindowTimeout {
			get { return _AutoCloseWindowTimeout; }
			set { _AutoCloseWindowTimeout = value; }
		}


		#endregion
		#endregion
	}
	//----------------------------------------------------------------------------------------
}
