namespace ZALNERO.Atlas.Adapter.Service_References.Listener
{
    /// <summary>
    /// The SQL a NotifyListener registers its dependency with and reads the changed record by.
    /// </summary>
    public interface INotifierCommandProvider
    {
        string GetNewRegistrationCommand { get; }

        string GetChangedRecordCommand { get; }
    }
}
