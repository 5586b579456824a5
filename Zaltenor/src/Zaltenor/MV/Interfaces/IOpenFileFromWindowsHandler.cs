namespace Zaltenor.MV.Interfaces
{
	/// <summary>
	/// Takes mail items that another program hands over when it opens them with this viewer. The
	/// main window has none (its OpenFileFromWindowsHandler is null), so ActionOpenPaths opens
	/// only paths.
	/// </summary>
	public interface IOpenFileFromWindowsHandler
	{
	}
}
