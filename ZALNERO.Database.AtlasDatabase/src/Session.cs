using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using ZALNERO.Atlas.Adapter.DataService;
using SELDAVEX.Common.DatabaseInterface;
using ZALNERO.Atlas.Interface;
using ZenveNo;
using ZenveNo.Compress;
using ZALNERO.Database.AtlasDatabase.Properties;
using DataService = ZALNERO.Atlas.Adapter.DataService;
using Protocol = ZALNERO.Database.AtlasDatabase.Properties.Protocol;


namespace ZALNERO.Database.AtlasDatabase
{
    /// <summary>
    /// ISession is used to provide ISession, IMeta, ITest, IImage, IObservation database item instances
    /// </summary>
    /// <remarks>
    /// This object is used by the consumers to perform CRUD (create, retrieve, update, delete) operations on the database.
    /// </remarks>
    public class Session : EternalMarshalByRefObject, ISession, IPropertyCollection, INotifyPropertyChanged
    {

        // Note: These are private fields in our custom class, it also has "member variables"
        // for all of the columns in the Session Table (which is an "accessor"):
        private readonly DataService.Session session;

        // This is just used to load it for easy access later (not for persisted storage!):
        private ObservableCollection<ITest> tests;

        private IProtocol protocol;


        /// <summary>
        /// Decides which branch Save takes and whether Tests queries the store. Both constructors
        /// set it; Save sets it to true after adding a new session.
        /// </summary>
        private bool isSaved = false;
        public bool IsSaved
        {
            get { return this.isSaved; }
            set { this.isSaved = value; this.OnPropertyChanged("IsSaved"); }
        }

        /// <summary>
        /// Copied into every test made by GetInstance&lt;ITest&gt;, so the Data setter of those
        /// tests compresses what it is given.
        /// </summary>
        private bool isCompressed = false;

        // Custom accessor to the entity container is needed if another class wants to access things from the database:
        public DataService.Session GetSession { get { return this.session; } }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Implementation of IPropertyCollection

        /// <summary>
        /// Both constructors set this to the single name "IsCompressed", the only key the indexer
        /// and GetPropertyType accept.
        /// </summary>
        public IEnumerable<string> PropertyNames { get; private set; }

        /// <summary>
        /// Any other name throws NotImplementedException. Setting "IsCompressed" unboxes to bool,
        /// so a null or non-bool value throws.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                switch (propertyName)
                {
                case "IsCompressed":
                    return this.isCompressed;

                default:
                    throw new NotImplementedException();
                }
            }
            set
            {
                switch (propertyName)
                {
                case "IsCompressed":
                    this.isCompressed = (bool) value;
                    break;

                default:
                    throw new NotImplementedException();
                }
            }
        }

        public bool PropertyExists(string propertyName)
        {
            return this.PropertyNames.Contains(propertyName);
        }

        public Type GetPropertyType(string propertyName)
        {
            switch (propertyName)
            {
            case "IsCompressed":
                return typeof (bool);

            default:
                throw new NotImplementedException();
            }
        }

        #endregion


        /// <summary>
        /// Auto generated unique database id for this object.
        /// </summary>
        /// <remarks>
        /// This property is set by the database, and can not be set by users.
        /// </remarks>
        public int Id { get { return this.session.Id; } }

        /// <summary>
        /// The name of the test session. This should be a unique identifier.
        /// </summary>
        public string Name 
        { 
            get { return this.session.Name; }
            set { this.session.Name = value; this.OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// User supplied description of the test session.
        /// </summary>
        /// <remarks>
        /// This field can be used to store the Review or notes for the test session.
        /// </remarks>
        public string Description 
        {
            get { return this.session.Description; }
            set { this.session.Description = value; this.OnPropertyChanged("Description"); }
        }

        /// <summary>
        /// Program generated report information for the test session.
        /// </summary>
        public string Report 
        {
            get { return this.session.Report; }
            set { this.session.Report = value; this.OnPropertyChanged("Report"); }
        }

        /// <summary>
        /// Location of the Program generated report information for the test session.
        /// </summary>
        public string ReportPath
        {
            get { return this.session.ReportPath; }
            set { this.session.ReportPath = value; this.OnPropertyChanged("ReportPath"); }
        }

        /// <summary>
        /// Name of the facility the test session was conducted at.
        /// This should match the facility the test station is registered to.
        /// </summary>
        public string Facility 
        {
            get { return this.session.Facility; }
            set { this.session.Facility = value; this.OnPropertyChanged("Facility"); }
        }

        /// <summary>
        /// Name of the screner
        /// </summary>
        public string ScreenerName
        {
            get { return this.session.ScreenerName; }
            set { this.session.ScreenerName = value; }
        }

        // NOTE: Do not document inherited
        public Guid ModuleId
        {
            // A null ModuleId reads as Guid.Empty. Writing that value back stores a non-null empty
            // Guid, so a read-then-write does not restore null.
            get { return this.session.ModuleId.HasValue ? this.session.ModuleId.Value : Guid.Empty; }
            set { this.session.ModuleId = value; this.OnPropertyChanged("ModuleId"); }
        }

        // NOTE: Do not document inherited
        public Guid ApplicationId
        {
            get { return this.session.ApplicationId.HasValue ? this.session.ApplicationId.Value : Guid.Empty; }
            set { this.session.ApplicationId = value; this.OnPropertyChanged("ApplicationId"); }
        }

        /// <summary>
        /// Date and time the test session record was created.
        /// </summary>
        public DateTime CreateDate 
        { 
            // The entity keeps the date as an ISO 8601 string, so every get parses it and every
            // set formats it.
            get { return this.session.CreateDate.FromISO8601String(); }
            set { this.session.CreateDate = value.ToISO8601String(); this.OnPropertyChanged("CreateDate"); }
        }

        /// <summary>
        /// Date and time the session data was last modified.
        /// </summary>
        public DateTime UpdateDate { 
            get { return this.session.UpdateDate.FromISO8601String(); }
            set { this.session.UpdateDate = value.ToISO8601String(); this.OnPropertyChanged("UpdateDate"); } 
        }

        /// <summary>
        /// Name of the screen shot of the test session (when it was completed).
        /// </summary>
        public string Image {
            get { return this.session.Image; }
            set { this.session.Image = value; }
        }

        /// <summary>
        /// The major version information for the results in this test session.
        /// </summary>
        public int MajorVersion 
        {
            get { return this.session.MajorVersion ?? 0; }
            set { this.session.MajorVersion = value; this.OnPropertyChanged("MajorVersion"); }
        }

        /// <summary>
        /// The minor version information for the results in this test sessiopn.
        /// </summary>
        public int MinorVersion
        {
            get { return this.session.MinorVersion ?? 0; }
            set { this.session.MinorVersion = value; this.OnPropertyChanged("MinorVersion"); }
        }

        public byte[] MetaData
        {
            // The entity keeps this as text, so the bytes go through a byte-to-string conversion
            // on every get and set.
            get { return this.session.MetaData.ToByteArrayUTF8(); }
            set 
            {
                this.session.MetaData = value.ToStringFromUTF8();
                this.OnPropertyChanged("MetaData");
            }
        }

        public IProtocol Protocol
        {
            get { return this.protocol; }
            // The value must not be null, because its members are read straight away. The field is
            // assigned before those reads.
            set
            {
                this.protocol = value;

                // This is so it is saved, and can be seen when reading it out via tools:
                this.session.ApplicationId = value.ApplicationId;
                this.session.ModuleId = value.ModuleId;
                // This overwrites any Name set earlier through the Name property. Whichever of the
                // two is assigned last wins, and only "Protocol" is raised here.
                this.session.Name = value.Name;
                this.session.Settings = value.Settings.ToStringFromUTF8();

                this.OnPropertyChanged("Protocol");
            }
        }

        /// <summary>
        /// Examiner that created or performed the test session.
        /// </summary>
        public IExaminer Examiner
        {
            // Each read builds a new wrapper, so two reads never return the same instance.
            get { return new Examiner(this.session.Examiner); }
        }

        /// <summary>
        /// Patient that was tested in the test session.
        /// </summary>
        public IPatient Patient
        {
            get { return new Patient(this.session.Patient); }
        }

        /// <summary>
        /// List of tests performed in this test session.
        /// </summary>
        public IEnumerable<ITest> Tests
        {
            // Only a non-empty collection is cached. A saved session with no stored tests queries
            // the store again on every read.
            get
            {
                if (this.tests != null && this.tests.Count > 0)
                    return this.tests;

                if (this.IsSaved)
                {
                    // The columns are listed one by one and TestData is left out, so the test
                    // blobs are not downloaded here. Test.Data fetches them later by Id.
                    var ntests = (from t in AtlasDatabase.Adapter.Entities.Test
                                where t.SessionId == this.Id
                                select new DataService.Test
                                {
                                    Id = t.Id,
                                    EarSideId = t.EarSideId,
                                    Image = t.Image,
                                    PathologyInfo = t.PathologyInfo,
                                    SessionId = t.SessionId,
                                    TestDataPublic = t.TestDataPublic,
                                    TestEar = t.TestEar,
                                    TestName = t.TestName,
                                    TestSettings = t.TestSettings,
                                    TestStatusId = t.TestStatusId
                                })                          
                          .ToList();

                    // The Test(DataService.Test) constructor marks these as saved, so SaveTests
                    // skips them until one of their setters runs.
                    var updatedtests = ntests.Select(nt => new Test(nt)).Cast<ITest>().ToList();

                    this.tests = new ObservableCollection<ITest>(updatedtests);
                }
                else
                {
                    this.tests = new ObservableCollection<ITest>();                          
                }

                return this.tests;
            }
        }

        /// <summary>
        /// Delete the current test session from the database
        /// </summary>
        public void Delete()
        {
            // Check if allowed to do this:
            if (!AtlasDatabase.Permissions.HasDelete(PermissionObject.Session))
                throw new DatabasePermissionException("No permissions to delete session.");

            // This only marks the entity for deletion in the context. Nothing in this method calls
            // SaveChanges.
            AtlasDatabase.Adapter.Entities.DeleteObject(this.session);

            // Log the event
            AtlasDatabase.Log.Info(Crud.Delete, PermissionObject.Session, this.Id, Resources.Info_SessionDeleted);
        }

        /// <summary>
        /// Save or update the current test session to the database
        /// </summary>
        public void Save(bool isLogging = true)
        {
            // Changed a current session thats already saved in the DB:
            if (this.IsSaved)
            {
                // Check if allowed to do this:
                if (!AtlasDatabase.Permissions.HasUpdate(PermissionObject.Session))
                    throw new DatabasePermissionException("No permissions to update session.");
                // Patient update rights are also needed, because Save always rewrites the parent
                // patient's UpdateDate at the end.
                if (!AtlasDatabase.Permissions.HasUpdate(PermissionObject.Patient))
                    throw new DatabasePermissionException("No permissions to update patient.");

                AtlasDatabase.Adapter.Entities.UpdateObject(this.session);

                // Reading Tests makes sure this.tests is filled, which SaveTests relies on because
                // it iterates the field directly.
                if (this.Tests.Any())
                    this.SaveTests();

                // On the logging path this branch calls no SaveChanges itself. The patient update
                // below calls it only when the patient is found.
                if (isLogging)
                    AtlasDatabase.Log.Info(Crud.Update, PermissionObject.Session, this.Id, Resources.Info_SessionUpdated);
                else
                    // just save the management change without a log event
                    AtlasDatabase.Adapter.Entities.SaveChanges();
            }

            // A new session thats not existing in the database existing...
            else
            {
                // Check if allowed to do this:
                if (!AtlasDatabase.Permissions.HasCreate(PermissionObject.Session))
                    throw new DatabasePermissionException("No permissions to save session.");
                if (!AtlasDatabase.Permissions.HasUpdate(PermissionObject.Patient))
                    throw new DatabasePermissionException("No permissions to update patient.");

                // An ExaminerId of 0 means unset, and the current examiner is used in its place.
                if (this.session.ExaminerId == 0)
                    this.session.ExaminerId = AtlasDatabase.Adapter.CurrentExaminer.Id;

                // PatientId must be set before the first Save. This check runs after ExaminerId
                // may already have been filled in.
                if (this.session.PatientId == 0)
                    throw new GeneralDatabaseException("Unable to save session, Patient Id has not been set.");

                AtlasDatabase.Adapter.Entities.AddToSession(this.session);

                if (isLogging)
                {
                    // Saved first, so the entry is logged with the Id the store assigns.
                    AtlasDatabase.Adapter.Entities.SaveChanges();
                    AtlasDatabase.Log.Info(Crud.Create, PermissionObject.Session, this.Id, Resources.Info_SessionSaved);
                }
                else
                    // just save the management change without a log event
                    AtlasDatabase.Adapter.Entities.SaveChanges();

                // This must come before SaveTests, because SaveTests skips every test while the
                // session is unsaved.
                this.IsSaved = true;

                if (this.Tests.Any())
                    this.SaveTests();
            }

            // Now we want to update the parent patient write time so the webservice will proccess it correctly, but first we need to get the decendant:
            var patient = AtlasDatabase.Adapter.Entities.Patient.Where(p => p.Id == this.session.PatientId).FirstOrDefault();

            // If the patient is missing, the session is still saved and no error is raised.
            if (patient != null)
            {
                try
                {
                    // This uses local time, the same as the session's own CreateDate and
                    // UpdateDate.
                    patient.UpdateDate = DateTime.Now.ToISO8601String();
                    AtlasDatabase.Adapter.Entities.UpdateObject(patient);
                    AtlasDatabase.Adapter.Entities.SaveChanges();
                }
                catch (Exception e)
                {
                    throw new GeneralDatabaseException("Failed to save session", e.InnerException ?? e); 
                }
            }
        }

        #region Proper Saving Procedures

        // Saving Tests:
        private void SaveTests()
        {
            // Every entry is expected to be a Test, since the casts below throw otherwise. The
            // Tests getter and GetInstance only ever add Test objects.
            foreach (var itest in this.tests)
            {
                var test = ((Test) itest).GetTest;

                // Only tests of a saved session that are not saved yet are stored:
                if (!this.IsSaved || ((Test) itest).IsSaved)
                    continue;

                // An Id of 0 means the test was never stored. It gets the session's Id and is
                // added; tests that already have an Id are updated.
                if (test.Id == 0)
                {
                    test.SessionId = this.Id;

                    AtlasDatabase.Adapter.Entities.AddToTest(test);
                }
                else
                {
                    AtlasDatabase.Adapter.Entities.UpdateObject(test);
                }

                ((Test) itest).IsSaved = true;
            }
        }

        #endregion


        /// <summary>
        /// Used to get instances of the following (depends on type passed):
        /// ITest
        /// </summary>
        /// <remarks>
        /// This is used in conjunction with the AddInstance function to update the main entry potentially
        /// with new information / update observations and metrics.
        /// </remarks>
        public T GetInstance<T>() where T : class
        {
            // Only ITest is produced. ISession, IProtocol and IImage throw, and any other type
            // returns null.
            if (typeof (T) == typeof (ISession))
            {
                throw new NotSupportedException("Getting a session on this level is not supported.");
            }

            if (typeof (T) == typeof (ITest))
            {
                var iTest = new Test();

                // For an unsaved session this is 0. SaveTests sets SessionId again when the test
                // is first added.
                iTest.GetTest.SessionId = this.Id;

                // Set before any Data is assigned, so the first Data write already compresses.
                iTest["IsCompressed"] = this.isCompressed;

                // Make sure the tests are loaded:
                this.Tests.Count();

                // The Count() call above creates this.tests and loads the stored tests first. The
                // new test is therefore appended, and because the collection is now non-empty,
                // later reads keep it.
                this.tests.Add(iTest);

                return (T)((ITest)iTest);
            }

            if (typeof(T) == typeof(IProtocol))
            {
                throw new NotSupportedException("Getting a protocol at this level not supported.");
            }

            if (typeof(T) == typeof(IImage))
            {
                throw new NotSupportedException("Getting images is not supported.");
            }

            return default(T);
        }

        #region Constructors

        /// <summary>
        /// Used to create an entirely new session from scratch
        /// </summary>
        public Session()
        {
            this.IsSaved = false;

            // A new session takes the adapter's application and current examiner, and both dates
            // are set to now.
            this.session = new DataService.Session
            {
                ApplicationId = Guid.Parse(AtlasDatabase.Adapter.Application.Guid),
                ExaminerId = AtlasDatabase.Adapter.Service.CurrentExaminerId,
                Examiner = AtlasDatabase.Adapter.CurrentExaminer,

                CreateDate = DateTime.Now.ToISO8601String(),
                UpdateDate = DateTime.Now.ToISO8601String(),
            };

            // The Protocol setter copies ApplicationId, ModuleId, Name and Settings back onto the
            // entity, so those fields are rewritten from the new Protocol.
            this.Protocol = new Protocol(this.session);

            this.PropertyNames = new[] { "IsCompressed" };
        }

        /// <summary>
        /// Used to load an existing session that is in the database.
        /// </summary>
        /// <param name="session">Session from the database</param>
        public Session(DataService.Session session)
        {
            // We are loading an existing session from the database so mark it as such:
            this.IsSaved = true;

            // If only the key is present, the Examiner navigation property is fetched from the
            // service, so the Examiner getter has data. A zero key skips the fetch.
            if (session.Examiner == null && session.ExaminerId != 0)
            {
                AtlasDatabase.Adapter.Entities.LoadProperty(session, "Examiner");
            }   

            this.session = session;

            this.Protocol = new Protocol(this.session);

            this.PropertyNames = new[] { "IsCompressed" };
        }

        #endregion
    }
}
