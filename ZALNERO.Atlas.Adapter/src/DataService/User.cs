/*
 * A data-service user keyed by Id; IsEnabled is nullable, so it may be absent.
 */
using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    [DataServiceKey("Id")]
    public class User
    {
        public int Id { get; set; }
        public bool? IsEnabled { get; set; }
        public string Username { get; set; }
    }
}
