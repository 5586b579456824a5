namespace Zaltenor.Export
{
	using System;

	/// <summary>
	/// Hang guard control.
	/// </summary>
	/// <remarks>
	/// This object is intended to check for too long duration of a code piece (a loop, whatever).<br></br><br></br>
	/// Create a new object that defines a timeout. Then call timeoutControl.HangAssert() inside a loop to check
	/// that the loop hasn't spent the time longer than what was defined here:
	/// <code>
	/// HangGuardTime timeoutControl = new HangGuardTime(3);
	/// do 
	/// {
	///		timeoutControl.HangAssert(); // throws HangGuardException if time left out
	/// }
	/// while (true);
	/// </code>
	/// Try not to append processing code after the HangAssert() call becaust the exception might terminate execution of your loop
	/// leaving the executed code in an inconsistent state.
	/// </remarks>
	internal class HangGuardTime
	{
		/// <summary>
		/// Creates a new instance of HangGuardTime.
		/// </summary>
		/// <param name="seconds">A number of seconds after which a caller must act</param>
		public HangGuardTime(float seconds)
		{
			// The timeout is kept in seconds and may be fractional, so 0.5 allows half a second
			// before HangCheck reports a hang.
			timeout = seconds;
			// The clock starts at construction, not at the first check, so create the guard just
			// before the loop it watches.
			dt = DateTime.Now;
		}

		/// <summary>
		/// Checks for too long execution.
		/// </summary>
		/// <returns>Boolean true if checking fails</returns>
		public bool HangCheck()
		{
			TimeSpan ts = DateTime.Now - dt;
			// The elapsed milliseconds are divided by 1000 to compare in seconds; exactly reaching
			// the timeout does not count as a hang, only exceeding it does.
			if ((float)(ts.TotalMilliseconds / 1000f) > timeout)
			{
				// hang high
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks for too long execution and throws an exception if neccessary
		/// </summary>
		public void HangAssert()
		{
			if (HangCheck())
			{
				throw new HangGuardException();
			}
		}

		/// <summary>
		/// Time outdata.
		/// </summary>
		float timeout;
		/// <summary>
		/// Creation time.
		/// </summary>
		DateTime dt;
	}
}
