/*
 * Shared enums: login dialog states, the actions sent through IApplication.Action, connection
 * error codes, and Crud rights flags.
 */
using System;

namespace ZALNERO.Atlas.Interface
{
    public enum LoginState
    {
        Login,
        ChangePassword,
        SwitchUser,
    }

    public enum ApplicationAction
    {
        Activate,
        Deactivate,
        Disconnect,
        Close,
        Save,
        Load,
        Setup,
        Do,
        Start,
        Stop,
        Pause,
        Print
    }

    /// <summary>
    /// Every value here is a distinct power of two, so errors can be combined with bitwise OR, e.g.
    /// ServiceIsUnavailable | SqlServerIsUnavailable = 2 + 8 = 10.
    /// </summary>
    public enum ConnectionError
    {
        None = 0,
        ApplicationIsRunning = 1 << 0,
        ServiceIsUnavailable = 1 << 1,
        ApplicationNotInstalled = 1 << 2,
        SqlServerIsUnavailable = 1 << 3,
        ApplicationDisabled = 1 << 4,
        Unknown = 1 << 5,
        NotLicensed = 1 << 6,
    }

    [Flags]
    public enum Crud
    {
        None = 0,
        Create = 1,
        Read = 2,
        Update = 4,
        Delete = 8,
        /// <summary>
        /// All is 1 + 2 + 4 + 8 = 15, so All &amp; Read is nonzero.
        /// </summary>
        All = Create | Read | Update | Delete
    }
}
