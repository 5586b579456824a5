namespace Zaltenor.MessageViewer.License
{
	/// <summary>
	/// Licence state reported by the protectors. 0 is the licensed state: the registration form
	/// offers Release and hides the buy link only then.
	/// </summary>
	public enum LicType
	{
		Permanent = 0,
		Registered = Permanent,
		Evaluation,
		Expired,
		Missing,
	}
}
