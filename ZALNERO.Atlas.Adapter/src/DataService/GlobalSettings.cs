using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    /// <summary>
    /// A database-wide setting, found by its name.
    /// </summary>
    [DataServiceKey("Name")]
    public class GlobalSettings
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
