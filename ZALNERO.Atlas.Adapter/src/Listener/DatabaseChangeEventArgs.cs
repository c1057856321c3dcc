using System;

namespace ZALNERO.Atlas.Adapter.Listener
{
    /// <summary>
    /// Carries a change result of type T to subscribers of a database notifier.
    /// </summary>
    public class DatabaseChangeEventArgs<T> : EventArgs
    {
        public T Result { get; set; }

        /// <summary>
        /// If set to true this method will attempt to rebuild the dependency so the notifier can remain active.
        /// </summary>
        public bool ContinueListening { get; set; }

    }
}
