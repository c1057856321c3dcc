/*
 * Client-side test entity of the host's data service, linked to its session by SessionId and added
 * through Entities.AddToTest.
 */
using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    [DataServiceKey("Id")]
    public class Test
    {
        public int Id { get; set; }
        public int SessionId { get; set; }
        /// <summary>
        /// Nullable columns stay nullable here, and no default is applied at this level.
        /// </summary>
        public int? EarSideId { get; set; }
        public string Image { get; set; }
        public string PathologyInfo { get; set; }
        public string TestDataPublic { get; set; }
        public string TestEar { get; set; }
        public string TestName { get; set; }
        public string TestSettings { get; set; }
        public int? TestStatusId { get; set; }
        public byte[] TestData { get; set; }
        public Session Session { get; set; }
    }
}
