/*
 * Maps one row of a log table onto properties through LINQ to SQL Column attributes.
 * NotifyListener.DataReaderToList fills any such type by looking up each attribute's Name in the
 * reader. SettingsHelper reads PermissionObjectId and EventInfo through IHaveChanged.
 */
using System.Data.Linq.Mapping;
using ZALNERO.Atlas.Interface;

namespace ZALNERO.Atlas.Adapter.Listener
{
    [System.Serializable]
    public class Log : EternalMarshalByRefObject, IHaveChanged
    {
        /// <summary>
        /// The reader value is assigned without conversion, so each column's database type must
        /// match the property type. A NULL column leaves the property at its default, for example 0
        /// for Id.
        /// </summary>
        [Column(Name = "fld_id")]
        public int Id { get; set; }

        [Column(Name = "fld_createdate")]
        public string CreateDate { get; set; }

        [Column(Name = "fld_crud_code")]
        public int Crud { get; set; }

        [Column(Name = "fld_user_id")]
        public int UserId { get; set; }

        [Column(Name = "fld_machinename")]
        public string MachineName { get; set; }

        [Column(Name = "fld_patient_id")]
        public int PatientId { get; set; }

        [Column(Name = "fld_event_info")]
        public string EventInfo { get; set; }

        [Column(Name = "fld_permission_object_id")]
        public int PermissionObjectId { get; set; }

        [Column(Name = "fld_object_id")]
        public int ObjectId { get; set; }

        [Column(Name = "fld_application_id")]
        public string ApplicationId { get; set; }
    }
}
