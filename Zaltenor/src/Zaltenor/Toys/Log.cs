/*
 * Named logging scope that formats messages as "name: message", adds any exception's details, and
 * passes the text to handlers subscribed to one of three static events: information, warning or
 * error. The events are shared by all instances, and their add and remove accessors update the
 * handler lists without locks. With bounds on, an instance logs a begin marker at construction. It
 * logs an end marker on Dispose, or from the finalizer if Dispose was never called. Dispose
 * suppresses finalization so the finalizer does not repeat the end marker.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Zaltenor.Toys
{
  public class Log: IDisposable
  {
    public delegate void LogDelegate(string message);

    private static LogDelegate _logError;
    public static event LogDelegate LogErrorEvent
    {
      // Lock-free add: builds the combined list from the value read and installs it only if the
      // field still holds that value. Otherwise it retries with the value CompareExchange
      // returned, so concurrent subscribers are not lost.
      add
      {
        LogDelegate temp = _logError;
        LogDelegate comparand;
        do
        {
          comparand = temp;
          LogDelegate updated = (LogDelegate)Delegate.Combine(comparand, value);

          temp = System.Threading.Interlocked.CompareExchange<LogDelegate>(ref _logError, updated, comparand);

        } while (temp != comparand);
      }
      // Same retry loop using Delegate.Remove; removing a handler that is not subscribed leaves
      // the list as it was.
      remove
      {
        LogDelegate temp = _logError;
        LogDelegate comparand;
        do
        {
          comparand = temp;
          LogDelegate updated = (LogDelegate)Delegate.Remove(comparand, value);

          temp = System.Threading.Interlocked.CompareExchange<LogDelegate>(ref _logError, updated, comparand);

        } while (temp != comparand);
      }
    }

    private static LogDelegate _logWarning;
    public static event LogDelegate LogWarningEvent
    {
      // Same compare-and-swap loops as LogErrorEvent, applied to the warning handlers.
      add
      {
        LogDelegate temp = _logWarning;
        LogDelegate comparand;
        do
        {
          comparand = temp;
          LogDelegate updated = (LogDelegate)Delegate.Combine(comparand, value);

          temp = System.Threading.Interlocked.CompareExchange<LogDelegate>(ref _logWarning, updated, comparand);

        } while (temp != comparand);
      }
      remove
      {
        LogDelegate temp = _logWarning;
        LogDelegate comparand;
        do
        {
          comparand = temp;
          LogDelegate updated = (LogDelegate)Delegate.Remove(comparand, value);

          temp = System.Threading.Interlocked.CompareExchange<LogDelegate>(ref _logWarning, updated, comparand);

        } while (temp != comparand);
      }
    }

    private static LogDelegate _logInformation;
    public static event LogDelegate LogInformationEvent
    {
      // Same compare-and-swap loops as LogErrorEvent, applied to the information handlers.
      add
      {
        LogDelegate temp = _logInformation;
        LogDelegate comparand;
        do
        {
          comparand = temp;
          LogDelegate updated = (LogDelegate)Delegate.Combine(comparand, value);

          temp = System.Threading.Interlocked.CompareExchange<LogDelegate>(ref _logInformation, updated, comparand);

        } while (temp != comparand);
      }
      remove
      {
        LogDelegate temp = _logInformation;
        LogDelegate comparand;
        do
        {
          comparand = temp;
          LogDelegate updated = (LogDelegate)Delegate.Remove(comparand, value);

          temp = System.Threading.Interlocked.CompareExchange<LogDelegate>(ref _logInformation, updated, comparand);

        } while (temp != comparand);
      }
    }


    /// <summary>
    /// When true, begin and end markers bracket the instance's lifetime.
    /// </summary>
    private bool _bounds;
    private string _name;

    /// <summary>
    /// Bounds default to on: new Log("Load") immediately sends "Load: ---------- [ begin ]
    /// ----------" to the information handlers.
    /// </summary>
    public Log(string name) : this(name, true)
    {
    }

    public Log(string name, bool bounds)
    {
      _name = name;
      _bounds = bounds;
      if (_bounds)
      {
        Info("---------- [ begin ] ----------");
      }
    }

    ~Log()
    {
      // Runs on the finalizer thread, so handlers may receive this end marker on a thread other
      // than the one that created the Log.
      if (_bounds)
      {
        Info("---------- [ end ] ----------");
      }
    }

    private string Message(string message)
    {
      return _name + ": " + message;
    }

    public void Info(string message)
    {
      Info(message, null);
    }

    public void Info(string message, Exception e)
    {
      // Nothing is formatted or sent when no handler is subscribed.
      // The handler is read once, so another thread's unsubscribe cannot empty it in between.
      LogDelegate handler = Log._logInformation;
      if (handler != null)
      {
        handler(MessageExceptionToString(message, e));
      }
    }

    public void Warning(string message)
    {
      Warning(message, null);
    }

    public void Warning(string message, Exception e)
    {
      // The handler is read once, so another thread's unsubscribe cannot empty it in between.
      LogDelegate handler = Log._logWarning;
      if (handler != null)
      {
        handler(MessageExceptionToString(message, e));
      }
    }

    public void Error(string message)
    {
      Error(message, null);
    }

    public void Error(string message, Exception e)
    {
      // The handler is read once, so another thread's unsubscribe cannot empty it in between.
      LogDelegate handler = Log._logError;
      if (handler != null)
      {
        handler(MessageExceptionToString(message, e));
      }
    }

    /// <summary>
    /// Example: name "Load", message "failed" and an exception give "Load: failed", a newline, then
    /// the details from ExceptionToString. With a null exception, only "Load: failed" is returned.
    /// </summary>
    public string MessageExceptionToString(string message, Exception e)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(Message(message));

      if (e != null)
      {
        sb.Append(System.Environment.NewLine);
        sb.Append(ExceptionToString(e));
      }

      return sb.ToString();
    }

    /// <summary>
    /// Writes Message, Source, HelpLink and StackTrace, each non-null one followed by a newline and
    /// null ones skipped. Inner exceptions follow recursively after an extra newline, outermost
    /// first, and a null exception gives an empty string.
    /// </summary>
    public static string ExceptionToString(Exception e)
    {
      StringBuilder sb = new StringBuilder();
      if (e != null)
      {
        sb.Append(AppendStringArg(e.Message));
        sb.Append(AppendStringArg(e.Source));
        sb.Append(AppendStringArg(e.HelpLink));
        sb.Append(AppendStringArg(e.StackTrace));

        if (e.InnerException != null)
        {
          sb.Append(System.Environment.NewLine + ExceptionToString(e.InnerException));
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Returns the argument with a newline appended, or an empty string for null.
    /// </summary>
    public static string AppendStringArg(string arg)
    {
      string s = String.Empty;

      if (arg != null)
      {
        s = arg + System.Environment.NewLine;
      }

      return s;
    }

		public void Dispose()
		{
			if( _bounds )
			{
				Info("---------- [ end ] ----------");
			}
			// Keeps the finalizer from logging a second end marker for this instance.
			GC.SuppressFinalize(this);
		}
  }
}
