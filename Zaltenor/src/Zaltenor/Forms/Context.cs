using System.Threading;
using System.Windows.Forms;
using Zaltenor.Toys;

namespace Zaltenor.Forms
{
	/// <summary>Window-side start of the application.</summary>
	public static class Context
	{
		static bool _initialized;

		/// <summary>
		/// Reports an exception thrown by a window's event handler (logged and shown) instead of
		/// ending the program. Called once before the main window is made.
		/// </summary>
		public static void Init()
		{
			if (_initialized)
				return;
			_initialized = true;
			Application.ThreadException += _Application_ThreadException;
		}

		static void _Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Tracer.TraceException(e.Exception, true, ErrorLevel.Error);
		}
	}
}
