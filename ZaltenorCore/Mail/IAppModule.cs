namespace Zaltenor.Mail
{
	/// <summary>
	/// A module of the application (the viewer's main window is one): set up, run, and torn down
	/// at the end.
	/// </summary>
	public interface IAppModule
	{
		void Init();

		void Run();

		void Done();
	}
}
