namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// The host's EternalMarshalByRefObject under the name the database classes use.
    /// </summary>
    public class EternalMarshalByRefObject : ZALNERO.Atlas.Interface.EternalMarshalByRefObject
    {
    }
}
