/*
 * Client-side session entity of the host's data service, added through Entities.AddToSession and
 * queried through Entities.Session. The Examiner wrapper lists an examiner's sessions by
 * CreateDate, newest first.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    [DataServiceKey("Id")]
    public class Session
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Report { get; set; }
        public string ReportPath { get; set; }
        public string Facility { get; set; }
        public string ScreenerName { get; set; }
        public Guid? ModuleId { get; set; }
        public Guid? ApplicationId { get; set; }
        /// <summary>
        /// Dates are strings, so ordering by CreateDate compares text rather than DateTime values.
        /// </summary>
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string Image { get; set; }
        public int? MajorVersion { get; set; }
        public int? MinorVersion { get; set; }
        public string MetaData { get; set; }
        public string Settings { get; set; }
        /// <summary>
        /// Plain foreign keys kept beside the Examiner and Patient navigation properties, which
        /// stay null until they are loaded.
        /// </summary>
        public int ExaminerId { get; set; }
        public int PatientId { get; set; }
        public Examiner Examiner { get; set; }
        public Patient Patient { get; set; }
    }
}
