/*
 * Scans a directory tree on a thread-pool thread while the calling thread passes each mail file
 * found to a handler. The background walk adds matching paths to a shared queue under a lock and
 * pulses. The caller waits on that lock in 100 ms slices, dequeues, and calls the handler outside
 * the lock. After the walk ends, the caller drains whatever is left in the queue. The shared go
 * flag stops both sides, and ScanDir resets the queue, counter and flags each time it starts.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;

using Zaltenor.Toys;
using Zaltenor.Mail;
using static Zaltenor.Toys.DirHelper;

namespace Zaltenor.MV.Jobs
{
	/// <summary>
	/// Helper for dir scan, mt version
	/// </summary>
	class DirHelperMT
	{
		/// <summary>
		/// Guards the files queue; Pulse on it wakes the waiting consumer when a path is added.
		/// </summary>
		public readonly object locker = new object();
		/// <summary>
		/// Cleared when the handler returns false; both scan callbacks return it to the directory
		/// walker, and the consumer checks it after every 100 ms wait.
		/// </summary>
		public volatile bool go = true;
		Queue<string> files = new Queue<string>();

		/// <summary>
		/// Running number of files queued so far, not the final total.
		/// </summary>
		int totalCounter;
		volatile bool withSubfolders, processContainers;

        /// <summary>
        /// Recurses into a subfolder with the same callbacks only when a recursive scan was
        /// requested; returns go to the walker.
        /// </summary>
        private bool incomingDir(string path, Zaltenor.Toys.DirHelper.WIN32_FIND_DATAW dir)
		{
			if (go && withSubfolders)
				Zaltenor.Toys.DirHelper.ScanDir(path, incomingFile, incomingDir);
			
			return go;
		}

		private bool incomingFile(string path, Zaltenor.Toys.DirHelper.WIN32_FIND_DATAW file)
		{
			// The mail and container checks use the alternate short file name when the find data
			// carries one, otherwise the name taken from the path.
			string name = !String.IsNullOrEmpty(file.cAlternateFileName) ? file.cAlternateFileName : Path.GetFileName(path);
			// Containers are left out when the scan is told not to process them.
			if (Helper.IsMailFile(name) && (processContainers || !Helper.IsMailContainer(name)) && go)
			{
				// Enqueue and Pulse happen under the lock, so the consumer's count check and its
				// Wait cannot miss the new entry.
				lock (locker)
				{
					Interlocked.Increment(ref totalCounter);
					files.Enqueue(path);
					Monitor.Pulse(locker);
				}
			}
			
			return go;
		}

		public void ScanDir(string path, Zaltenor.Toys.DirHelper.FileHandler fhandler, bool recursively, bool withContainers)
		{
			bool finished = false;
			
			go = true;
			files.Clear();
			totalCounter = 0;
			withSubfolders = recursively;
			processContainers = withContainers;
			
			// The walk runs on the thread pool; finished is set only after it returns.
			ThreadPool.QueueUserWorkItem(
				delegate (object arg)
				{
					Zaltenor.Toys.DirHelper.ScanDir(path, incomingFile, incomingDir);
					finished = true;
				}
			);

			WIN32_FIND_DATAW mailFile = new WIN32_FIND_DATAW();
			while (go && !finished)
			{
				string thePath = null;
				lock (locker)
				{
					bool pulsed = false;
					// Queued files are taken without waiting: a pulse given while the handler was
					// busy is not kept.
					while (files.Count == 0 && !finished && !pulsed)
					{
						// Wait returns true when pulsed and false after 100 ms, so a cleared go
						// ends the loop even when no files arrive.
						pulsed = Monitor.Wait(locker, 100);
						if (!go)
							return;
					}

					// After a timeout with finished set, the queue may be empty and thePath stays
					// null.
					if (files.Count > 0)
						thePath = files.Dequeue();
				}

				// The handler runs outside the lock, so the walker can keep queueing while it
				// works.
				if (thePath != null)
				{
					// The handler sees the count found so far; the third file handled while ten
					// are queued gets 10.
					mailFile.dwReserved0 = totalCounter;
					if (!fhandler(thePath, mailFile))
					{
						go = false;
						return;
					}
				}
			}

			// Handles paths still queued when finished became true before the loop took them.
			foreach (string thePath in files)
			{
				mailFile.dwReserved0 = totalCounter;
				if (!fhandler(thePath, mailFile))
				{
					go = false;
					return;
				}
			}

			files.Clear();
		}		
    }
}
