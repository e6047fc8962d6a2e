/*
 * Roots every converter error in UsptoException, so a caller can catch them all with one handler
 * or pick a specific case. The no-full-text and withdrawn cases carry fixed localized messages,
 * while the structure and number cases take caller-supplied text.
 */
using System;
using UsptoDocumentFileConverter.Properties;

namespace UsptoDocumentFileConverter
{
    public class UsptoException : Exception
    {
        public UsptoException(string message) : base(message)
        {
        }
    }

    public class UsptoNoFullTextException : UsptoException
    {
        public UsptoNoFullTextException()
            : base(Resources.UsptoNoFullTextException_This_Document_has_no_Description)
        {
        }
    }
    
    public class UsptoWithdrawnException : UsptoException
    {
        public UsptoWithdrawnException()
            : base(Resources.UsptoWithdrawnException_This_Document_has_been_withdrawn)
        {
        }
    }

    public class UsptoStructureException : UsptoException
    {
        public UsptoStructureException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Raised by UsptoNumber.Format when the digits of a number cannot be read as an int.
    /// </summary>
    public class UsptoNumberUnparsableException : UsptoException
    {
        public UsptoNumberUnparsableException(string message)
            : base(message)
        {
        }
    }
}
