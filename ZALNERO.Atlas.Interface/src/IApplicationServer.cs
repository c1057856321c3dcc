/*
 * Contract for the central server, which registers, connects and looks up IApplication instances
 * by guid string and broadcasts messages. It extends ICurrentValues, so the same object also
 * exposes the current patient, clinic, examiner, user and session ids and their change events. Its
 * own events report list changes, connections, service restarts and data changes described by
 * IHaveChanged.
 */
namespace ZALNERO.Atlas.Interface
{
    public interface IApplicationServer : ICurrentValues
    {
        event GenericEventHandler<GenericEventArgs<string>> ApplicationListChanged;

        event GenericEventHandler<GenericEventArgs<string>> MessageBroadCast;

        event GenericEventHandler<GenericEventArgs<string>> ServiceRestarting;
        
        event GenericEventHandler<GenericEventArgs<IApplication>> ApplicationConnected;
        
        event GenericEventHandler<GenericEventArgs<string>> ApplicationDisconnected;
        
        event GenericEventHandler<GenericEventArgs<IHaveChanged>> DataChanged;
        
        event GenericEventHandler<GenericEventArgs<bool>> ConnectionChanged;
        
        bool Connected { get; }
        
        void UnRegisterApplication(string guid);
        
        void RegisterApplication(IApplication application);
        
        void ReloadApplications();
        
        void RestartService();
        
        /// <summary>
        /// Returns a bool for the connection outcome, unlike DisconnectApplication, which takes
        /// only the guid.
        /// </summary>
        bool ConnectApplication(IApplication application);
        
        void DisconnectApplication(string guid);
        
        void BroadCast(string message);

        System.Collections.Generic.IEnumerable<IApplication> Applications { get; set; }

        IApplication GetApplication(string guid);

        /// <summary>
        /// Returns an array, so one guid can yield several applications.
        /// </summary>
        IApplication[] GetModule(string guid);

        T GetInterface<T>();

        void Initialize();

    }
}
