namespace Zaltenor.MessageViewer.License
{
	/// <summary>
	/// Base class for license protector. Derive your protector from this class and implement all virtual methods.
	/// </summary>
	abstract internal class BaseLicProtector : System.IDisposable
	{
		private bool _Disposed;

		/// <summary>
		/// Returns current license type.
		/// </summary>
		/// <returns>License type.</returns>
		public abstract LicType License();

		/// <summary>
		/// Days left. -1 if there is no current trial.
		/// </summary>
		/// <returns></returns>
		public abstract int DaysLeft();

		/// <summary>
		/// Serial Key string. May be used to Activate or to get it from End User.
		/// </summary>
		/// <returns></returns>
		public abstract string SerialKey();

		/// <summary>
		/// Returns PC ID that may be communicated to LicenseExpert.
		/// </summary>
		/// <returns></returns>
		public virtual string PcId()
		{
			return System.String.Empty;
		}

		/// <summary>
		/// Returns PC Key. PC key must be received in LicExpert.
		/// </summary>
		/// <returns></returns>
		public virtual string PcKey()
		{
			return System.String.Empty;
		}

		/// <summary>
		/// Virtual initialization method. This method are being automatically used on a Startup.
		/// </summary>
		/// <returns>True if operation is successful. In case if you return false, program execution terminates.</returns>
		public virtual bool Init()
		{
			return true;
		}


		/// <summary>
		/// This method should implement activation process.
		/// </summary>
		/// <param name="key">Activation key.</param>
		/// <returns>True if activation is successful.</returns>
		public virtual bool Activate(string key)
		{
			// Both Activate defaults report success without checking anything, so a protector that
			// must reject keys has to override both overloads.
			return true;
		}

		/// <summary>
		/// This method should implement activation process with PC Key.
		/// </summary>
		/// <param name="key">Activation key.</param>
		/// <param name="pckey"></param>
		/// <returns>True if activation is successful.</returns>
		public virtual bool Activate(string key, string pckey)
		{
			return true;
		}

		/// <summary>
		/// Deactivate method.
		/// </summary>
		/// <returns></returns>
		/// <remarks>This method should implement deactivation operation.
		///	</remarks>
		public virtual bool Deactivate()
		{
			return true;
		}

		#region ---IDisposable

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			doDispose(true);
			// Stops a finalizer that a derived class declares from running again after explicit
			// disposal.
			System.GC.SuppressFinalize(this);
		}

		void doDispose(bool disposing)
		{
			// Later calls return here, so the override runs at most once.
			if (_Disposed)
				return;

			try
			{
				// Exceptions from the override are swallowed so Dispose never throws, and the
				// object is still marked disposed afterwards.
				Dispose(disposing);
			}
			catch (System.Exception) { }
			_Disposed = true;
		}

		protected virtual void Dispose(bool disposing)
		{
		}
		#endregion
	}
}
