namespace ZALNERO.Atlas.Adapter
{
    /// <summary>
    /// A model that shares one adapter with the helpers built on it.
    /// </summary>
    public interface IAdapterModel
    {
        IAtlasAdapter Adapter { get; }
    }
}
