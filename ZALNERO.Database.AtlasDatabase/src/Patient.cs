using System;
using System.Collections.Generic;
using System.Linq;
using SELDAVEX.Common.DatabaseInterface;
using ZALNERO.Atlas.Interface;
using ZALNERO.Database.AtlasDatabase.Properties;
using DataService = ZALNERO.Atlas.Adapter.DataService;

namespace ZALNERO.Database.AtlasDatabase
{
    /// <summary>
    /// Wraps a data-service patient entity as IPatient. Only XmlInfo can be changed; Save sends it.
    /// </summary>
    public class Patient : EternalMarshalByRefObject, IPatient
    {
        readonly DataService.Patient patient;

        public Patient(DataService.Patient patient)
        {
            this.patient = patient;
        }

        public int Id { get { return patient.Id; } }

        public string FirstName { get { return patient.FirstName; } }

        public string LastName { get { return patient.LastName; } }

        public DateTime BirthDate { get { return patient.BirthDate.FromISO8601String(); } }

        public string SocialSecurityNumber { get { return patient.SocialSecurityNumber; } }

        public string Address { get { return patient.Address; } }

        public string Address2 { get { return patient.Address2; } }

        public string City { get { return patient.City; } }

        public string State { get { return patient.State; } }

        public string County { get { return patient.County; } }

        public string ZipCode { get { return patient.ZipCode; } }

        public int CountryId { get { return patient.CountryId ?? 0; } }

        public DateTime CreateDate { get { return patient.CreateDate.FromISO8601String(); } }

        /// <summary>
        /// A null column reads as Unknown.
        /// </summary>
        public Gender Gender { get { return (Gender)(patient.GenderId ?? 0); } }

        public string Phone { get { return patient.Phone; } }

        public string Mobile { get { return patient.Mobile; } }

        public string Fax { get { return patient.Fax; } }

        public string Email { get { return patient.Email; } }

        public string XmlInfo { get { return patient.XmlInfo; } set { patient.XmlInfo = value; } }

        public IEnumerable<ISession> Sessions
        {
            get
            {
                // Loaded from the service on every read, so sessions saved since are included.
                // Newest session first, as for the examiner.
                AtlasDatabase.Adapter.Entities.LoadProperty(patient, "Sessions");
                return patient.Sessions.OrderByDescending(s => s.CreateDate).Select(s => new Session(s)).Cast<ISession>().ToList();
            }
        }

        /// <summary>
        /// ISession gives a new, unsaved session of this patient; any other type gives null.
        /// </summary>
        public T GetInstance<T>() where T : class
        {
            if (typeof(T) != typeof(ISession))
                return null;

            var session = new Session();
            session.GetSession.PatientId = Id;
            return (T)(ISession)session;
        }

        /// <summary>
        /// With logging the log entry commits the update; without, it is saved on its own.
        /// </summary>
        public void Save(bool isLogging)
        {
            if (!AtlasDatabase.Permissions.HasUpdate(PermissionObject.Patient))
                throw new DatabasePermissionException("No permissions to update patient.");

            AtlasDatabase.Adapter.Entities.UpdateObject(patient);

            if (isLogging)
                AtlasDatabase.Log.Info(Crud.Update, PermissionObject.Patient, Id, Resources.Info_PatientUpdated);
            else
                AtlasDatabase.Adapter.Entities.SaveChanges();
        }
    }
}
