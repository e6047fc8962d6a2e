using System;

namespace GenericHelpers
{
    /// <summary>
    /// Thrown when the user cancelled an operation; ProgressBackgroundWorker ends quietly on it.
    /// </summary>
    public class CancelException : Exception
    {
        public CancelException()
        {
        }

        public CancelException(string message)
            : base(message)
        {
        }
    }
}
