using System;
using Zaltenor.Toys;

namespace Zaltenor.MV
{
    internal static class Program
    {
        /// <summary>
        /// The start: the context, then the command line, which runs the first matching command
        /// (the window when none is given) and ends with AppContext.Done.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                AppContext.InitContext();
                AppContext.InitCommandLineProcessor();
                AppContext.CommandLine.Run(args);
            }
            catch (CriticalException e)
            {
                _Fail(e);
            }
            catch (ErrorException e)
            {
                _Fail(e);
            }
        }

        private static void _Fail(Exception e)
        {
            Console.Error.WriteLine(e.InnerException == null ? e.Message : e.Message + " " + e.InnerException.Message);
            Environment.ExitCode = 1;
        }
    }
}
