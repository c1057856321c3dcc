/*
 * Declares what every module reaches through IMia: the current client, examiner, session and other
 * ids that modules read and set, a hook for a finished session, the MIA menu, a callback for
 * connection changes, the connection string, and one getter per data-access interface.
 */
namespace ZenveNo.WELBEVIO
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Same shape as EventHandler; it types ConnectionChangeEvent.
    /// </summary>
    public delegate void ConnectionChangeEventHandler(object sender, EventArgs e);

    /// <summary>
    /// What the MIA module offers the others: the current ids, its menu, the connection string and
    /// data objects that already carry the open connection.
    /// </summary>
    public interface IMia
    {
        int CurrentClientId { get; set; }
        int CurrentExaminerId { get; set; }
        int CurrentSessionId { get; set; }
        int CurrentSessionGroupId { get; set; }
        int CurrentClinicId { get; set; }
        int CurrentUserId { get; set; }
        int CurrentInstrumentId { get; set; }
        void SessionFinalized();
        MenuStrip MiaMenu { get; set; }
        /// <summary>
        /// A property of delegate type rather than an event, so whoever holds the IMia can read,
        /// replace or invoke the whole handler chain.
        /// </summary>
        ConnectionChangeEventHandler ConnectionChangeEvent { get; set; }
        string DSNstring { get; set; }
        IClient GetClientObject { get; }
        IClinic GetClinicObject { get; }
        IEncryptionKey GetEncryptionKeyObject { get; }
        IExaminer GetExaminerObject { get; }
        IFile GetFileObject { get; }
        IFirmType GetFirmTypeObject { get; }
        IGroup GetGroupObject { get; }
        IHardware GetHardwareObject { get; }
        IHardwareGroup GetHardwareGroupObject { get; }
        IInstrument GetInstrumentObject { get; }
        ILog GetLogObject { get; }
        IPermissionItem GetPermissionItemObject { get; }
        IPersonType GetPersonTypeObject { get; }
        ISchedule GetScheduleObject { get; }
        IScheduleType GetScheduleTypeObject { get; }
        ISession GetSessionObject { get; }
        ISessionGroup GetSessionGroupObject { get; }
        ITest GetTestObject { get; }
        IUser GetUserObject { get; }
    }
}
