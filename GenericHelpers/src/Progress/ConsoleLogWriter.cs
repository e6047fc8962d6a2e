/*
 * Writes log lines to the console, each prefixed with the current short time, and drops debug
 * lines. Exceptions are expanded by ExceptionUtils.ExceptionMessage into lines that are written as
 * normal entries.
 */
using DalreVia.Plugins.Logging;
using System;

namespace GenericHelpers.Progress
{
    public class ConsoleLogWriter : ILogWriter
    {
        /// <summary>
        /// The class keeps no state, so this one shared instance can serve every caller.
        /// </summary>
        public static readonly ILogWriter Instance = new ConsoleLogWriter();

        public void Write(string line)
        {
            Console.WriteLine("{0} - {1}", DateTime.Now.ToShortTimeString(), line);
        }

        /// <summary>
        /// Debug output is discarded on the console.
        /// </summary>
        public void WriteDebug(string line)
        {
        }

        public void WriteError(string line)
        {
            Console.WriteLine("{0} - FEHLER: {1}", DateTime.Now.ToShortTimeString(), line);
        }

        public void WriteException(Exception e)
        {
            foreach (var e1 in ExceptionUtils.ExceptionMessage(e))
            {
                Write(e1);
            }
        }

        public void WriteException(string message, Exception e)
        {
            WriteError(message);
            WriteException(e);
        }
    }
}
