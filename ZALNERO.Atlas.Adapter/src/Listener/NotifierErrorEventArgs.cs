/*
 * Carries the failed SqlDependency notification and its registration query to Error handlers.
 */
using System;
using System.Data.SqlClient;

namespace ZALNERO.Atlas.Adapter.Listener
{
    public class NotifierErrorEventArgs : EventArgs
    {

        public string Sql { get; set; }
        public SqlNotificationEventArgs Reason { get; set; }
    }
}
