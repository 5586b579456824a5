namespace Zaltenor.MessageViewer.License
{
	/// <summary>
	/// This implementation is required if you need to generate a customized application that is not protected by a license.
	/// </summary>
	/// <remarks>
	///		Applications that are using this implementation are considered as a Demo Version for Microsoft Users.
	/// </remarks>
	internal class MissingLicProtector : BaseLicProtector
	{
		/// <summary>
		/// Returns license type. Missing type implementation always returns Missing.
		/// </summary>
		/// <returns>License type.</returns>
		public override LicType License()
		{
			// The base Activate returns true, yet the license reported here stays Missing.
			return LicType.Missing;
		}

		/// <summary>
		/// Days left for Evaluation. -1 for Missing.
		/// </summary>
		/// <returns>Days left.</returns>
		public override int DaysLeft()
		{
			// -1 means no trial is running, as the base contract states.
			return -1;
		}

		/// <summary>
		/// Serial number string representation.
		/// </summary>
		/// <returns>'Missing'.</returns>
		public override string SerialKey()
		{
			return "Missing";
		}
	}
}
