namespace Zaltenor.Mail
{
	/// <summary>
	/// A module of the application (the viewer's main window is one). The callers only name the
	/// type; no member is called.
	/// </summary>
	public interface IAppModule
	{
	}
}
