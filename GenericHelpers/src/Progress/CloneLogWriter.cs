/*
 * Fans out every log call to a fixed list of writers, in the order they were given. The
 * constructors fill the list with one writer, two writers, or a copy of a sequence, and nothing
 * changes the list afterwards. Each method passes its arguments unchanged to each writer in turn.
 * If one writer throws, the loop stops, so later writers miss that entry.
 */
using DalreVia.Plugins.Logging;
using System;
using System.Collections.Generic;

namespace GenericHelpers.Progress
{
    public class CloneLogWriter : ILogWriter
    {
        private readonly List<ILogWriter> subWriter;

        public CloneLogWriter(ILogWriter writer)
        {
            subWriter = new List<ILogWriter>();
            subWriter.Add(writer);
        }

        public CloneLogWriter(ILogWriter first, ILogWriter second)
        {
            subWriter = new List<ILogWriter>();
            subWriter.Add(first);
            subWriter.Add(second);
        }

        public CloneLogWriter(IEnumerable<ILogWriter> writer)
        {
            // The sequence is copied here, so later changes to the caller's collection do not
            // change which writers receive output.
            subWriter = new List<ILogWriter>(writer);
        }

        #region ILogWriter Members

        public void Write(string line)
        {
            foreach (var sub in subWriter)
            {
                sub.Write(line);
            }
        }

        public void WriteDebug(string line)
        {
            foreach (var sub in subWriter)
            {
                sub.WriteDebug(line);
            }
        }

        public void WriteError(string line)
        {
            foreach (var sub in subWriter)
            {
                sub.WriteError(line);
            }
        }

        public void WriteException(Exception e)
        {
            foreach (var sub in subWriter)
            {
                sub.WriteException(e);
            }
        }

        public void WriteException(string message, Exception e)
        {
            foreach (var sub in subWriter)
            {
                sub.WriteException(message, e);
            }
        }

        #endregion
    }
}
