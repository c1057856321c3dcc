/*
 * An exception that carries a message and, through the second constructor, the exception that
 * caused it as InnerException.
 */
using System;

namespace SELDAVEX.Common.DatabaseInterface
{
    public class GeneralDatabaseException : Exception
    {
        public GeneralDatabaseException(string message) : base(message)
        {
        }

        public GeneralDatabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
