namespace Zaltenor.LP
{
	/// <summary>
	/// The licence dialogs' texts. The fields hold the English defaults; LocalizerContext.LoadLanguage
	/// overwrites them from the language file.
	/// </summary>
	public static class Localizer
	{
		public static string LP_Form_Evaluation_BuyLink = "Click here to buy a licence now.";
		public static string LP_Form_Evaluation_Message2_1 = "The evaluation period of {0} has expired.";
		public static string LP_Form_Registration_ReleaseLicense = "Release licence";
		public static string LP_Form_Registration_ReleaseLicenseSure = "Release the licence of this computer? The program returns to the free version.";
		public static string LP_Form_Registration_SerialKey = "Registration key";
		public static string LP_Form_Registration_SetupProxy = "Setup proxy";
	}
}
