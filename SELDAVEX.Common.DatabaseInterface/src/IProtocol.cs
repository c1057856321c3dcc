using System;

namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IProtocol
    {
        Guid ApplicationId { get; }
        Guid ModuleId { get; }
        string Name { get; }

        /// <summary>
        /// Never null. Setting it writes through to the session's settings.
        /// </summary>
        byte[] Settings { get; set; }
    }
}
