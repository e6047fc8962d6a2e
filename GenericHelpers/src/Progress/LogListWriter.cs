/*
 * Collects log output in memory, one string per entry, each prefixed with the current short time.
 * Unlike the console writer, it keeps debug lines, in the same format as normal lines. Exceptions
 * are expanded into lines by ExceptionUtils.ExceptionMessage.
 */
using DalreVia.Plugins.Logging;
using System;
using System.Collections.Generic;

namespace GenericHelpers.Progress
{
    public class LogListWriter : ILogWriter, ILogList
    {
        public void Write(string line)
        {
            LogList.Add(DateTime.Now.ToShortTimeString() + " - " + line);
        }

        public void WriteDebug(string line)
        {
            LogList.Add(DateTime.Now.ToShortTimeString() + " - " + line);
        }

        public void WriteError(string line)
        {
            LogList.Add(DateTime.Now.ToShortTimeString() + " - FEHLER: " + line);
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

        /// <summary>
        /// The list is created once per writer and exposed directly, so callers can read or clear
        /// it. Entries accumulate without limit.
        /// </summary>
        public List<string> LogList { get; } = new List<string>();
    }
}
