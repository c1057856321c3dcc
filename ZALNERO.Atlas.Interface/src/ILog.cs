/*
 * General logging contract with Verbose, Info, Warn and Error levels plus audit success and
 * failure. All methods except Error take a composite format string and arguments; Error takes an
 * Exception.
 */
using System;

namespace ZALNERO.Atlas.Interface
{
    public interface ILog
    {
        void Info(string format, params object[] args);
        
        void Warn(string format, params object[] args);
        
        void Error(Exception exception);
        
        void AuditSuccess(string format, params object[] args);
        
        void AuditFailure(string format, params object[] args);
        
        void Verbose(string format, params object[] args);

    }

}
