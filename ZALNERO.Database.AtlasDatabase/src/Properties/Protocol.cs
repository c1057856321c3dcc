using System;
using SELDAVEX.Common.DatabaseInterface;
using DataService = ZALNERO.Atlas.Adapter.DataService;

namespace ZALNERO.Database.AtlasDatabase.Properties
{
    /// <summary>
    /// The protocol of a session, read from the session entity; Settings is written back to it.
    /// </summary>
    public class Protocol : EternalMarshalByRefObject, IProtocol
    {
        private readonly DataService.Session session;

        public Protocol(DataService.Session session)
        {
            this.session = session;
        }

        public Guid ApplicationId { get { return session.ApplicationId ?? Guid.Empty; } }

        public Guid ModuleId { get { return session.ModuleId ?? Guid.Empty; } }

        public string Name { get { return session.Name; } }

        /// <summary>
        /// The session's settings text as UTF-8 bytes; no settings read as an empty array.
        /// </summary>
        public byte[] Settings
        {
            get { return session.Settings.ToByteArrayUTF8(); }
            set { session.Settings = value.ToStringFromUTF8(); }
        }
    }
}
