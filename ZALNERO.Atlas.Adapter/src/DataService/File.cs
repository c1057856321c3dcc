/*
 * Client-side file entity holding stored bytes and their format details. The Examiner wrapper
 * looks one up by ImageId through Entities.File.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    [DataServiceKey("Id")]
    public class File
    {
        public int Id { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public byte[] Image { get; set; }
        public bool? IsPicture { get; set; }
        public string Extension { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public int? Size { get; set; }
        /// <summary>
        /// Starts empty, so the navigation collection is not null before it is loaded.
        /// </summary>
        public Collection<Patient> Patient { get; set; } = new Collection<Patient>();
    }
}
