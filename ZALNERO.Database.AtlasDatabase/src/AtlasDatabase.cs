using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using SELDAVEX.Common.DatabaseInterface;
using ZALNERO.Atlas.Adapter;
using ZALNERO.Atlas.Interface;
using ZALNERO.Database.AtlasDatabase.Query;
using DataService = ZALNERO.Atlas.Adapter.DataService;

namespace ZALNERO.Database.AtlasDatabase
{
    /// <summary>
    /// The Atlas host's database as IDatabase. Create connects one application to the host; the
    /// selection is the host's current patient, session, examiner and clinic.
    /// </summary>
    public class AtlasDatabase : IDatabase
    {
        /// <summary>
        /// Null until Create has connected, and after a connection the host refused (see
        /// Adapter.ConnectionError).
        /// </summary>
        public static IDatabase Instance { get; private set; }

        public static IAtlasAdapter Adapter { get; private set; }

        /// <summary>
        /// The current user's rights, as the host grants them.
        /// </summary>
        public static IPermissions Permissions { get; private set; }

        public static IDbLog Log { get; private set; }

        public static void Create(string appGuid)
        {
            Adapter = new AtlasAdapter(appGuid);
            if (Adapter.ConnectionError != ConnectionError.None)
                return;

            Permissions = Adapter.Service.GetInterface<IPermissions>();
            Log = new DbLog();
            Instance = new AtlasDatabase();
        }

        public IPatient SelectedPatient
        {
            get
            {
                var id = Adapter.Service.CurrentPatientId;
                var patient = Adapter.Entities.Patient.Where(p => p.Id == id).FirstOrDefault();
                return patient == null ? null : new Patient(patient);
            }
        }

        public ISession SelectedSession
        {
            get
            {
                var id = Adapter.Service.CurrentSessionId;
                var session = Adapter.Entities.Session.Where(s => s.Id == id).FirstOrDefault();
                return session == null ? null : new Session(session);
            }
        }

        public IExaminer SelectedExaminer
        {
            get
            {
                var examiner = Adapter.CurrentExaminer;
                return examiner == null ? null : new Examiner(examiner);
            }
        }

        public IClinic SelectedClinic
        {
            get
            {
                var id = Adapter.Service.CurrentClinicId;
                var clinic = Adapter.Entities.Clinic.Where(c => c.Id == id).FirstOrDefault();
                return clinic == null ? null : new Clinic(clinic);
            }
        }

        /// <summary>
        /// Lists the patients in a modal window; the one chosen becomes the host's current patient.
        /// Closing the window leaves the selection as it was.
        /// </summary>
        public void ShowPatientSelector()
        {
            var patients = Adapter.Entities.Patient.OrderBy(p => p.LastName).ToList();
            var list = new ListBox { ItemsSource = patients.Select(p => string.Format("{0}, {1}  {2:d}", p.LastName, p.FirstName, p.BirthDate.FromISO8601String())).ToList() };
            var ok = new Button { Content = "OK", IsDefault = true };
            DockPanel.SetDock(ok, Dock.Bottom);
            var window = new System.Windows.Window { Title = "Select patient", Width = 400, Height = 500, Content = new DockPanel { Children = { ok, list } } };
            ok.Click += (sender, e) => window.DialogResult = list.SelectedIndex >= 0;
            list.MouseDoubleClick += (sender, e) => window.DialogResult = list.SelectedIndex >= 0;

            if (window.ShowDialog() == true)
                Adapter.Service.CurrentPatientId = patients[list.SelectedIndex].Id;
        }

        /// <summary>
        /// Null when the host does not offer T.
        /// </summary>
        public T GetInterface<T>() where T : class
        {
            return Adapter.Service.GetInterface<T>();
        }

        /// <summary>
        /// Searches patients only: see FindPatients.
        /// </summary>
        public IEnumerable<T> Find<T>(string text, int start, int count, out int total, Expression<Func<T, object>> orderBy) where T : class
        {
            if (typeof(T) != typeof(IPatient))
                throw new NotSupportedException("Only patients can be searched.");

            // p => p.Id arrives as Convert(p.Id), since the key is boxed to object.
            var body = orderBy.Body is UnaryExpression ? ((UnaryExpression)orderBy.Body).Operand : orderBy.Body;
            var query = (DataServiceQuery<DataService.Patient>)FindPatients(Adapter.Entities, text, start, count, ((MemberExpression)body).Member.Name);
            var response = (QueryOperationResponse<DataService.Patient>)query.Execute();

            total = (int)response.TotalCount;
            return response.Select(p => new Patient(p)).Cast<T>().ToList();
        }

        /// <summary>
        /// The patients with any field matching text (strings by prefix, numbers and flags exactly),
        /// ordered by the named property, one page of them, together with the count of all matches.
        /// </summary>
        internal static IQueryable<DataService.Patient> FindPatients(DataService.Entities entities, string text, int start, int count, string orderBy)
        {
            Expression condition = null;
            foreach (var property in typeof(DataService.Patient).GetProperties())
                condition = condition.GetCondition<DataService.Patient>(property.Name, text);

            return entities.Patient.IncludeTotalCount().Where(condition).OrderBy(orderBy).Skip(start).Take(count);
        }

        public void Disconnect()
        {
            Adapter.Disconnect();
        }
    }
}
