/*
 * An exception type that carries only a message, nothing more.
 */
using System;

namespace SELDAVEX.Common.DatabaseInterface
{
    public class DatabasePermissionException : Exception
    {
        public DatabasePermissionException(string message) : base(message)
        {
        }
    }
}
