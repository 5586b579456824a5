using System;

using Zaltenor.Toys;

namespace Zaltenor.MessageViewer.License
{
	/// <summary>
	/// This implementation is required if you need to generate a customized application that doesn't need a licensing mechanism.
	/// </summary>
	/// <remarks>
	///		Applications that are using this implementation are considered as a Permanent Version for Microsoft Users.
	/// </remarks>
	internal class PermanentLicProtector : BaseLicProtector
	{
		/// <summary>
		/// Returns license type. Permanent type implementation always returns Permanent.
		/// </summary>
		/// <returns>License type.</returns>
		public override LicType License()
		{
			return LicType.Permanent;
		}


		/// <summary>
		/// Days left for Evaluation. -1 for Permanent.
		/// </summary>
		/// <returns>Days left.</returns>
		public override int DaysLeft()
		{
			// -1 means no trial, not zero days left, so callers must not read it as expired.
			return -1;
		}

		/// <summary>
		/// Serial number string representation.
		/// </summary>
		/// <returns>String "Unlimited site license".</returns>
		public override string SerialKey()
		{
			// Display text shown in place of a serial key, not a key to pass to Activate.
			return "Unlimited site license";
		}
	}
}
