/*
 * Watches a SQL Server query through SqlDependency and, on each change notification, runs a second
 * query and raises Changed with its first row mapped onto TEntity. The constructor takes a share
 * of a SqlDependency listener kept per connection string in SafeCountDictionary, then registers a
 * subscription. Each notification uses up its subscription, so the handler registers a new one
 * after timeouts and after changes, unless a handler clears ContinueListening. Other subscription
 * failures go to Error without re-registering, so notifications stop until Restart. Dispose gives
 * back the listener share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using ZALNERO.Atlas.Adapter.Service_References.Listener;
using System.Data.Linq.Mapping;

namespace ZALNERO.Atlas.Adapter.Listener
{
    public class NotifyListener<TEntity> : IDisposable where TEntity : class
    {
        private readonly string connectionString;
        private readonly INotifierCommandProvider notifierCommandProvider;
        private SqlDependency dependency;

        public event EventHandler<NotifierErrorEventArgs> Error
        {
            // A handler is added only if an equal delegate (same target and method) is not already
            // subscribed, so subscribing twice still gives one call per event.
            add { if (error == null || error.GetInvocationList().All(element => element != value)) error += value; }
            remove { error -= value; }
        }

        public event EventHandler<DatabaseChangeEventArgs<TEntity>> Changed
        {
            add { if (changed == null || changed.GetInvocationList().All(element => element != value)) changed += value; }
            remove { changed -= value; }
        }

        private event EventHandler<DatabaseChangeEventArgs<TEntity>> changed;
        private event EventHandler<NotifierErrorEventArgs> error;

        public NotifyListener(string connectionString, INotifierCommandProvider notifierCommandProvider)
        {
            this.connectionString = connectionString;
            this.notifierCommandProvider = notifierCommandProvider;
     
            // SqlDependency's listener is shared by every NotifyListener of the connection string: the first starts it.
            SafeCountDictionary.Increment(connectionString, s => SqlDependency.Start(s));
            // Runs after Increment because the SqlDependency listener must already be started for
            // this connection string when the command executes.
            RegisterNotification();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path gives back the shared listener count; the current
            // subscription is left as it is.
            if(disposing)
            {
                 // The last of them stops it.
                 SafeCountDictionary.Decrement(connectionString, s => SqlDependency.Stop(s));
            }
        }

        public void Dispose() {
            Dispose(true);                       // Cleanup our resources
            GC.SuppressFinalize(this);           // Remove us from the finalization queue (since we cleaned up already)
        }

        public void Restart()
        {
            // Stopped and started again only when no other NotifyListener of the connection string uses it.
            SafeCountDictionary.Decrement(connectionString, s => SqlDependency.Stop(s));
            SafeCountDictionary.Increment(connectionString, s => SqlDependency.Start(s));
            RegisterNotification();
        }

        private void RegisterNotification()
        {
            // Each registration uses its own short-lived connection. The query notification
            // subscription is kept on the server and outlives the closed connection.
            using (var connection = new SqlConnection(connectionString))
            {
                using (var command = new SqlCommand(notifierCommandProvider.GetNewRegistrationCommand))
                {
                    // Zero removes the time limit on executing the registration query.
                    command.CommandTimeout = 0;
                    command.Connection = connection;
                    connection.Open();

                    // A new SqlDependency is needed each time because one fires at most once. It
                    // must be bound to the command before ExecuteReader, which is what sends the
                    // subscription.
                    dependency = new SqlDependency(command);
                    dependency.OnChange += SQLDependencyOnOnChange;
                    // The rows are never read; executing the query is enough to register the
                    // notification.
                    command.ExecuteReader();
                }
            }
        }
        
        private void SQLDependencyOnOnChange(object sender, SqlNotificationEventArgs e)
        {
            // A Subscribe type means the server refused the subscription, and Info Error means it
            // failed. In both cases no change is reported.
            if (e.Type == SqlNotificationType.Subscribe || e.Info == SqlNotificationInfo.Error)
            {

                // On a timeout the subscription is simply renewed and nobody is told. Any other
                // failure is raised through Error and nothing is re-registered.
                if (e.Source == SqlNotificationSource.Timeout)
                {
                    RegisterNotification();
                }
                else
                {
                    var eventArgs = new NotifierErrorEventArgs { Reason = e, Sql = notifierCommandProvider.GetNewRegistrationCommand };
                    OnError(eventArgs);
                }
            }
            else
            {
                // ContinueListening starts as true, so a handler has to set it to false to end
                // listening after this change.
                var eventArgs = new DatabaseChangeEventArgs<TEntity> {Result = GetCurrent(), ContinueListening = true};
                OnChanged(eventArgs);

                if(eventArgs.ContinueListening)
                {
                    RegisterNotification();
                }

            }
        }
        
        /// <summary>
        /// Returns the first row of GetChangedRecordCommand mapped onto TEntity, or null when the
        /// query returns no rows. It has a 60-second timeout, unlike the unlimited registration
        /// query.
        /// </summary>
        private TEntity GetCurrent()
        {
            using (var connection = new SqlConnection(connectionString))
            {
                using (var command = new SqlCommand(notifierCommandProvider.GetChangedRecordCommand))
                {
                    command.CommandTimeout = 60;
                    command.Connection = connection;
                    connection.Open();

                    var reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        // Every row is read and mapped before all but the first are dropped.
                        return DataReaderToList<TEntity>(reader).FirstOrDefault();
                    }
                }
            }
            return null;
        }

        protected virtual void OnChanged(DatabaseChangeEventArgs<TEntity> e)
        {
            if (changed != null)
            {
                changed(this, e);
            }
        }

        protected virtual void OnError(NotifierErrorEventArgs e)
        {
            if (error != null)
            {
                error(this, e);
            }
        }

        /// <summary>
        /// For each row, creates T with its parameterless constructor and sets each property that
        /// has a ColumnAttribute from the reader column of that Name. Columns missing from the
        /// reader make the indexer throw IndexOutOfRangeException, which is swallowed so the
        /// property is skipped. DBNull values are skipped as well. For example, a row without
        /// fld_user_id yields a Log with UserId 0.
        /// </summary>
        public static List<T> DataReaderToList<T>(IDataReader dr)
        {
            var list = new List<T>();
            while (dr.Read())
            {
                var obj = Activator.CreateInstance<T>();

                var properties = obj.GetType().GetProperties();
                foreach (var pro in properties)
                {
                    // Inherited attributes count, and only the first ColumnAttribute's Name is
                    // used.
                    var attributes = pro.GetCustomAttributes(typeof(ColumnAttribute), true);
                    if (attributes.Length == 0) continue;

                    try
                    {
                        var columnAttribute = (ColumnAttribute)attributes[0];
                        if (dr[columnAttribute.Name] != null && !dr[columnAttribute.Name].Equals(DBNull.Value))
                        {
                            pro.SetValue(obj, dr[columnAttribute.Name], null);
                        }
                    }
                    catch (IndexOutOfRangeException) { }
                }

                list.Add(obj);
            }

            return list;
        }
    }
}
