using System;
using System.Collections.Generic;
using GenericHelpers.Properties;

namespace GenericHelpers
{
    public static class ExceptionUtils
    {
        /// <summary>
        /// The lines describing an exception: message, type, source, then the message of each
        /// inner exception down the chain.
        /// </summary>
        public static string[] ExceptionMessage(Exception e)
        {
            var lines = new List<string>();
            if (e == null)
            {
                return lines.ToArray();
            }
            lines.Add(Resources.ExceptionUtils_An_Exception_has_occurred__ + e.Message);
            lines.Add(Resources.ExceptionUtils_Error_of_Type__ + e.GetType().FullName);
            lines.Add(Resources.ExceptionUtils_Source_ + e.Source);
            for (var inner = e.InnerException; inner != null; inner = inner.InnerException)
            {
                lines.Add(Resources.ExceptionUtils_Additional_error_message__ + inner.Message);
            }
            return lines.ToArray();
        }
    }
}
