using System;
using ZALNERO.Atlas.Interface;

namespace ZALNERO.Atlas.Adapter
{
    /// <summary>
    /// An application's connection to the Atlas host: the host's application server, the
    /// application as the host registered it, and the host's data service.
    /// </summary>
    public interface IAtlasAdapter
    {
        /// <summary>
        /// Raised for every change the host reports; the argument is the log record of the change.
        /// </summary>
        event EventHandler<IHaveChanged> DataChanged;

        /// <summary>
        /// Null unless ConnectionError is None.
        /// </summary>
        DataService.Entities Entities { get; }

        ConnectionError ConnectionError { get; }

        /// <summary>
        /// The host's current examiner, read from the data service.
        /// </summary>
        DataService.Examiner CurrentExaminer { get; }

        IApplicationServer Service { get; }

        IApplication Application { get; }

        void Disconnect();
    }
}
