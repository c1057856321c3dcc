/*
 * Wraps an Atlas data-service Examiner entity and its User as an IExaminer: most properties read
 * or write a field of the wrapped entity and raise PropertyChanged, so nothing reaches the service
 * until Save. An instance is built in one of two ways. It can be built empty and unsaved. It can
 * also be built around an entity already loaded from the service, which is marked saved and has
 * its User and image file loaded at once. Clinic and Sessions are fetched lazily through the
 * shared AtlasDatabase.Adapter.Entities context and then cached. Save chooses update or create
 * from IsSaved, checks AtlasDatabase.Permissions first and logs the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Services.Client;
using System.Drawing;
using System.IO;
using System.Linq;
using ZALNERO.Atlas.Adapter.DataService;
using ZALNERO.Atlas.Interface;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;

using SELDAVEX.Common.DatabaseInterface;

namespace ZALNERO.Database.AtlasDatabase
{
    public class Examiner : SELDAVEX.Common.DatabaseInterface.EternalMarshalByRefObject, IExaminer
    {
        /// <summary>
        /// The wrapped entity that every pass-through property reads and writes; Save hands this
        /// same object to the context.
        /// </summary>
        readonly ZALNERO.Atlas.Adapter.DataService.Examiner examiner;
        /// <summary>
        /// Only assigned by the parameterless constructor; AdapterOnDataChanged compares its Id
        /// against incoming change events.
        /// </summary>
        User user;

        /// <summary>
        /// Lazy caches: null means not loaded yet, and the next getter call loads from the service.
        /// </summary>
        IClinic clinic = null;
        ObservableCollection<ISession> sessions = null;

        /// <summary>
        /// Decides whether Save updates or creates, and whether Clinic may load from the service.
        /// </summary>
        bool isSaved;
        public bool IsSaved { get { return isSaved; } set { isSaved = value; OnPropertyChanged("IsSaved");  } }

        public IEnumerable<string> PropertyNames { get; private set; }
        public object this[string propertyName]
        {
            get { return null; }
            set { }
        }

        public bool PropertyExists(string propertyName) { return false; }
        public Type GetPropertyType(string propertyName) { return null; }

        public event PropertyChangedEventHandler PropertyChanged;
        [Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName) { var invoker = PropertyChanged; if (invoker != null) invoker(this, new PropertyChangedEventArgs(propertyName)); }

        public int Id { get { return examiner.Id; } }

        public Guid UniqueId
        {
            // A null UniqueId on the entity reads as Guid.Empty.
            get { return examiner.UniqueId ?? Guid.Empty; }
            // Guid.Empty is stored as null, so setting Guid.Empty and reading it back returns
            // Guid.Empty again.
            set { examiner.UniqueId = value == Guid.Empty ? (Guid?) null : value; OnPropertyChanged("UniqueId"); }
        }

        public string Name { get { return examiner.Name; } set { examiner.Name = value; OnPropertyChanged("Name"); } }

        public string Initials { get { return examiner.Initials; } set { examiner.Initials = value; OnPropertyChanged("Initials"); } }

        /// <summary>
        /// The entity keeps dates as strings in the Extensions format; a string that fails to parse
        /// reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreateDate { get {return examiner.CreateDate.FromISO8601String(); } set {examiner.CreateDate = value.ToISO8601String(); OnPropertyChanged("CreateDate"); } }

        public bool IsEnabled
        {
            // Lives on the linked User entity, so examiner.User must be set; a null flag counts as
            // disabled.
            get { return examiner.User.IsEnabled != null && examiner.User.IsEnabled.Value; }
            set { examiner.User.IsEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public string UserName { get { return examiner.User.Username; } set { examiner.User.Username = value; OnPropertyChanged("UserName"); } }

        public string Pid { get { return examiner.Pid; } set { examiner.Pid = value; OnPropertyChanged("Pid"); } }

        public string Title { get { return examiner.Title; } set { examiner.Title = value; OnPropertyChanged("Title"); } }

        public string Department { get { return examiner.Department; } set { examiner.Department = value; OnPropertyChanged("Department"); } }

        public DateTime UpdateDate { get { return examiner.UpdateDate.FromISO8601String(); } set { examiner.UpdateDate = value.ToISO8601String(); OnPropertyChanged("UpdateDate"); } }

        public string Address { get { return examiner.Address; } set { examiner.Address = value; OnPropertyChanged("Address"); } }

        public string Address2 { get { return examiner.Address2; } set { examiner.Address2 = value; OnPropertyChanged("Address2"); } }

        public string State { get { return examiner.State; } set { examiner.State = value; OnPropertyChanged("State"); } }

        public string County { get { return examiner.County; } set { examiner.County = value; OnPropertyChanged("County"); } }

        public string City { get { return examiner.City; } set { examiner.City = value; OnPropertyChanged("City"); } }

        public string ZipCode { get { return examiner.ZipCode; } set { examiner.ZipCode = value; OnPropertyChanged("ZipCode"); } }

        /// <summary>
        /// A null country reads as 0, for which Country returns null.
        /// </summary>
        public int CountryId { get { return examiner.CountryId ?? 0; } set { examiner.CountryId = value; OnPropertyChanged("CountryId"); } }

        /// <summary>
        /// Derived on each read from CountryId; changing CountryId raises no notification for
        /// Country.
        /// </summary>
        public string Country { get { return Extensions.CountryFromLcid(CountryId); } }

        public string WorkMobile { get { return examiner.WorkMobile; } set { examiner.WorkMobile = value; OnPropertyChanged("WorkMobile"); } }

        public string WorkPhone { get { return examiner.WorkPhone; } set { examiner.WorkPhone = value; OnPropertyChanged("WorkPhone"); } }

        public string WorkPhoneDirect { get { return examiner.WorkDirect; } set { examiner.WorkDirect = value; OnPropertyChanged("WorkPhoneDirect"); } }

        public string WorkEmail { get { return examiner.WorkEmail; } set { examiner.WorkEmail = value; OnPropertyChanged("WorkEmail"); } }

        public string Telephone { get { return examiner.Telephone; } set { examiner.Telephone = value; OnPropertyChanged("Telephone"); } }

        public string Fax { get { return examiner.Fax; } set { examiner.Fax = value; OnPropertyChanged("Fax"); } }

        public string Email { get { return examiner.Email; } set { examiner.Email = value; OnPropertyChanged("Email"); } }
        
        /// <summary>
        /// A null flag on the entity counts as false.
        /// </summary>
        public bool IsEvaluator { get { return examiner.IsEvaluator != null && examiner.IsEvaluator.Value; } set { examiner.IsEvaluator = value; OnPropertyChanged("IsEvaluator"); } }

        public string XmlInfo { get { return examiner.XmlInfo; } set { examiner.XmlInfo = value; OnPropertyChanged("XmlInfo"); } }

        public string Remarks { get { return examiner.Remarks; } set { examiner.Remarks = value; OnPropertyChanged("Remarks"); } }

        IImage image;
        /// <summary>
        /// Held only in this wrapper; setting it does not change the entity, so Save does not
        /// persist it.
        /// </summary>
        public IImage Image { get { return image; } set { image = value; OnPropertyChanged("Image"); } }

        public IClinic Clinic
        {
            get
            {
                // A loaded clinic is reused.
                if (clinic != null)
                    return clinic;

                // An unsaved examiner is not on the service yet, so it has no clinic to load.
                if (!IsSaved)
                    return null;

                // Fetches the Clinic navigation property from the service into the entity before
                // it is wrapped.
                AtlasDatabase.Adapter.Entities.LoadProperty(examiner, "Clinic");

                clinic = new Clinic(examiner.Clinic);
                return clinic;
            }
        }

        public IEnumerable<ISession> Sessions
        {
            get
            {
                // Once built, the same collection is returned until AdapterOnDataChanged replaces
                // it.
                if (sessions != null)
                    return sessions;

                AtlasDatabase.Adapter.Entities.LoadProperty(examiner, "Sessions");

                // Sessions are ordered by the entity's CreateDate, newest first, and each is
                // wrapped in a Session.
                sessions = new ObservableCollection<ISession>(examiner.Sessions.OrderByDescending(s => s.CreateDate).Select(s => new Session(s)).Cast<ISession>().ToList());
                return sessions;
            }
        }

        /// <summary>
        /// Creates a new, unsaved examiner with its own User. The empty sessions list means
        /// Sessions never queries the service for it. Only this constructor subscribes to the
        /// adapter's DataChanged event.
        /// </summary>
        public Examiner()
        {
            examiner = new ZALNERO.Atlas.Adapter.DataService.Examiner();
            user = new User();
            examiner.User = user;
            sessions = new ObservableCollection<ISession>();
            AtlasDatabase.Adapter.DataChanged += AdapterOnDataChanged;
        }

        /// <summary>
        /// Wraps an entity that already exists on the service, so IsSaved is true and Sessions is
        /// left null for lazy loading.
        /// </summary>
        public Examiner(ZALNERO.Atlas.Adapter.DataService.Examiner examiner)
        {
            this.examiner = examiner;
            sessions = null;
            IsSaved = true;

            // Loads User now because IsEnabled and UserName dereference examiner.User.
            AtlasDatabase.Adapter.Entities.LoadProperty(examiner, "User");
            
            // Looks up the file whose Id equals the entity's ImageId. If none matches, File
            // receives null and its Image getter returns the default avatar bitmap.
            var file = AtlasDatabase.Adapter.Entities.File.Where(f => f.Id == examiner.ImageId).FirstOrDefault();
            Image = new File(file);
        }

        /// <summary>
        /// Reacts only to session changes for this examiner's user. It rebuilds the cached list
        /// from the sessions already on the entity, without reloading from the service, and only if
        /// the list was built before.
        /// </summary>
        void AdapterOnDataChanged(object sender, IHaveChanged data)
        {
            // if examiner session was updated
            if (data.PermissionObjectId != (int)PermissionObject.Session || data.UserId != user.Id)
                return;

            if (sessions == null)
                return;

            sessions = new ObservableCollection<ISession>(examiner.Sessions.OrderByDescending(s => s.CreateDate).Select(s => new Session(s)).Cast<ISession>().ToList());
        }

        /// <summary>
        /// A permission check that fails throws before the context is touched. IsSaved turns true
        /// only after the save calls return, so a failed create is retried through the create
        /// branch.
        /// </summary>
        public void Save()
        {
            if (IsSaved)
            {
                if (!AtlasDatabase.Permissions.HasUpdate(PermissionObject.Examiner))
                    throw new DatabasePermissionException("No permissions to update examiner.");

                // Marks the entity as modified so SaveChanges sends its current field values.
                AtlasDatabase.Adapter.Entities.UpdateObject(examiner);
                AtlasDatabase.Adapter.Entities.SaveChanges();
                AtlasDatabase.Log.Info(Crud.Update, PermissionObject.Examiner, Id, Properties.Resources.Info_ExaminerUpdated);
            }
            else
            {
                if (!AtlasDatabase.Permissions.HasCreate(PermissionObject.Examiner))
                    throw new DatabasePermissionException("No permissions to create examiner.");

                // After a failed insert the context still holds the examiner as added.
                if (AtlasDatabase.Adapter.Entities.GetEntityDescriptor(examiner) == null)
                    AtlasDatabase.Adapter.Entities.AddToExaminer(examiner);
                AtlasDatabase.Adapter.Entities.SaveChanges();
                AtlasDatabase.Log.Info(Crud.Create, PermissionObject.Examiner, Id, Properties.Resources.Info_ExaminerCreated);
            }

            AtlasDatabase.Adapter.Entities.SaveChanges();

            IsSaved = true;
        }

        public void Delete()
        {
            // Always throws; examiners can only be created or updated.
            throw new NotSupportedException("Deleting an examiner is not supported.");
        }
    }
}
