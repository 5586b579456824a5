using System;
using System.Threading;
using System.Windows.Forms;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Holds a named mutex of the product for its lifetime: `using (new GlobalLocker()) { ... }`
	/// runs the block one thread (and, where the system shares named mutexes, one process) at a time.
	/// The lock is re-entrant on the same thread.
	/// </summary>
	public sealed class GlobalLocker : IDisposable
	{
		private static readonly Mutex _mutex = new Mutex(false, @"Global\" + Application.CompanyName + "." + Application.ProductName + ".GlobalLocker");

		private bool _held;

		public GlobalLocker()
		{
			try
			{
				_mutex.WaitOne();
			}
			catch (AbandonedMutexException)
			{
				// The previous owner ended without releasing; the mutex is ours now.
			}
			_held = true;
		}

		public void Dispose()
		{
			if (_held)
			{
				_held = false;
				_mutex.ReleaseMutex();
			}
		}
	}
}
