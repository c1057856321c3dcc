/*
 * In-memory versions of the database interfaces, plus a base class for tests that drive a template
 * through them. Db holds the selection and answers every interface request with itself. Patient
 * keeps its saved sessions in All; Session.Save numbers a session and adds it there, and
 * Session.GetInstance creates tests straight into the session's List. Session and Test ids come
 * from static counters, so they keep rising across all tests in the process. ExchangeTest builds a
 * fresh folder, patient and Db per test instance, then calls a template's non-public steps by
 * reflection in the order given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using SELDAVEX.Common.DatabaseInterface;

namespace Atlas.Tests.Exchange
{
    /// <summary>
    /// A small in-memory database behind the SELDAVEX.Common.DatabaseInterface interfaces, handed to
    /// 009's templates, readers and writers in place of the host's database.
    /// </summary>
    public class Db : IDatabase, IApplicationCommunication
    {
        public IPatient SelectedPatient { get; set; }
        public ISession SelectedSession { get; set; }
        public IExaminer SelectedExaminer { get; set; }
        public IClinic SelectedClinic { get; set; }
        public string ApplicationGuid { get; set; }

        public void ShowPatientSelector() { }
        /// <summary>
        /// Because of the as cast, this returns the Db itself when it implements T and null
        /// otherwise, so IDatabase and IApplicationCommunication both yield the same object.
        /// </summary>
        public T GetInterface<T>() where T : class { return this as T; }
        public void Disconnect() { }

        /// <summary>
        /// Finds the selected patient when text is its Id.
        /// </summary>
        public IEnumerable<T> Find<T>(string text, int start, int count, out int total, Expression<Func<T, object>> orderBy) where T : class
        {
            // Only the selected patient is searched, matched on the string form of its Id: with Id
            // 42, text "42" yields one item and any other text yields none. Cast<T> throws
            // InvalidCastException when the patient does not convert to T.
            var found = new[] { SelectedPatient }.Where(p => p.Id.ToString() == text).Cast<T>().ToList();
            // Total counts the matches before paging, so start 1 with count 10 returns nothing
            // while total stays 1.
            total = found.Count;
            return found.Skip(start).Take(count);
        }
    }

    public class Patient : IPatient
    {
        /// <summary>
        /// Holds only sessions saved through Session.Save and not deleted since; Sessions returns
        /// this same list.
        /// </summary>
        public readonly List<ISession> All = new List<ISession>();
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime BirthDate { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string ZipCode { get; set; }
        public int CountryId { get; set; }
        public DateTime CreateDate { get; set; }
        public Gender Gender { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string XmlInfo { get; set; }
        public bool SaveDenied { get; set; }
        public IEnumerable<ISession> Sessions { get { return All; } }
        /// <summary>
        /// The new session is bound to this patient but joins All only once saved; for a T that
        /// Session does not convert to, the result is null.
        /// </summary>
        public T GetInstance<T>() where T : class { return new Session(this) as T; }
        public void Save(bool isLogging) { }
    }

    /// <summary>
    /// Save stores a new session with the next Id, or throws as the host does when the patient's
    /// SaveDenied is set; Delete removes it.
    /// </summary>
    public class Session : ISession
    {
        /// <summary>
        /// Shared by every Session in the process: the first session saved gets Id 1, and the count
        /// is not reset between tests.
        /// </summary>
        static int lastId;
        readonly Patient patient;
        public readonly List<ITest> List = new List<ITest>();
        public Session(Patient patient) { this.patient = patient; }
        public int Id { get; private set; }
        public string Name { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid ModuleId { get; set; }
        public string Image { get; set; }
        public IEnumerable<ITest> Tests { get { return List; } }
        public IProtocol Protocol { get; } = new Protocol();
        /// <summary>
        /// The test enters List at once, before the session is saved, and takes its Id from Test's
        /// own counter.
        /// </summary>
        public T GetInstance<T>() where T : class { var test = new Test(); List.Add(test); return test as T; }
        /// <summary>
        /// The SaveDenied check comes first, so a refused save leaves Id at 0 and the patient's
        /// list untouched. The Id == 0 guard keeps a second Save from renumbering the session or
        /// adding it twice.
        /// </summary>
        public void Save(bool isLogging) { if (patient.SaveDenied) throw new DatabasePermissionException("No permissions to save session."); if (Id == 0) { Id = ++lastId; patient.All.Add(this); } }
        /// <summary>
        /// Removes the session from the patient's list but keeps its Id, so a later Save does not
        /// add it back.
        /// </summary>
        public void Delete() { patient.All.Remove(this); }
        /// <summary>
        /// Decodes each test's bytes as ASCII in List order; a test whose Data is null makes
        /// Encoding.GetString throw ArgumentNullException.
        /// </summary>
        public string[] Data { get { return List.Select(t => Encoding.ASCII.GetString(t.Data)).ToArray(); } }
    }

    public class Test : ITest
    {
        static int lastId;
        /// <summary>
        /// Taken from the static counter when the object is built, so ids follow creation order,
        /// even for tests never added to a session.
        /// </summary>
        public int Id { get; } = ++lastId;
        public string Name { get; set; }
        public string Settings { get; set; }
        public byte[] Data { get; set; }
        public string PublicData { get; set; }
        public int StatusId { get; set; }
        public string PathologyInfo { get; set; }
        public int EarSideId { get; set; }
    }

    public class Protocol : IProtocol
    {
        public Guid ApplicationId { get; set; }
        public Guid ModuleId { get; set; }
        public string Name { get; set; }
        public byte[] Settings { get; set; } = new byte[0];
    }

    public class Clinic : IClinic
    {
        public int Id { get; set; }
        public Guid UniqueId { get; set; }
        public string Name { get; set; }
        public string VatNo { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public int CountryId { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public DateTime CreateDate { get; set; }
    }

    public class Examiner : IExaminer
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Initials { get; set; }
    }

    /// <summary>
    /// Each test gets its own data folder, a patient with a clinic and an examiner selected, and a
    /// way to run a template's steps the way Start and the process exit run them, without the
    /// program check, the launch and the WPF dialogs.
    /// </summary>
    public abstract class ExchangeTest : IDisposable
    {
        /// <summary>
        /// Fresh for each test instance; App becomes Db.ApplicationGuid and the ApplicationId of
        /// every session made by AddSession.
        /// </summary>
        protected readonly Guid App = Guid.NewGuid(), Mod = Guid.NewGuid();
        /// <summary>
        /// A unique temp folder per instance: the constructor creates it, and Dispose deletes it
        /// with everything inside.
        /// </summary>
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "atlas-" + Guid.NewGuid().ToString("N"));
        protected readonly Patient Patient = new Patient
        {
            Id = 42, FirstName = "Anna", LastName = "Berg", BirthDate = new DateTime(1961, 3, 7), SocialSecurityNumber = "123",
            Address = "Main St", Address2 = "2", City = "Town", State = "ST", County = "CY", ZipCode = "1000",
            CreateDate = new DateTime(2019, 11, 5), Gender = Gender.Female, Phone = "555", Mobile = "666", Fax = "777", Email = "a@b.c"
        };
        protected readonly Db Db = new Db();

        protected ExchangeTest()
        {
            Directory.CreateDirectory(Dir);
            Db.ApplicationGuid = App.ToString();
            Db.SelectedPatient = Patient;
            Db.SelectedExaminer = new Examiner { Id = 3, Name = "Eva Ek", Initials = "EE" };
            Db.SelectedClinic = new Clinic { Id = 1, Name = "Clinic", VatNo = "VAT9", Address = "Road", Address2 = "5", City = "City", Email = "c@d.e", CreateDate = new DateTime(2001, 2, 3) };
        }

        public void Dispose() { Directory.Delete(Dir, true); }

        /// <summary>
        /// A saved session of the patient whose tests hold the given texts.
        /// </summary>
        protected Session AddSession(Guid module, DateTime created, int earSide, params string[] data)
        {
            var session = new Session(Patient) { ApplicationId = App, ModuleId = module, CreateDate = created, UpdateDate = created, Name = "Old" };
            foreach (var text in data)
                session.GetInstance<ITest>().Data = Encoding.ASCII.GetBytes(text);
            session.List.ForEach(t => t.EarSideId = earSide);
            // Saving gives the session the next Id and puts it in Patient.All; if
            // Patient.SaveDenied is already set, this throws DatabasePermissionException instead.
            session.Save(true);
            return session;
        }

        protected static void Run(object template, params string[] steps)
        {
            // Only non-public instance methods are found, and each is called without arguments in
            // the order given. An unknown name makes GetMethod return null, so the call throws
            // NullReferenceException; an exception inside a step arrives wrapped in
            // TargetInvocationException.
            foreach (var step in steps)
                template.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(template, null);
        }

        /// <summary>
        /// The exchange files Start writes before it launches the program.
        /// </summary>
        protected static void WriteAll(object template)
        {
            Run(template, "WriteReadonly", "WriteApplicationName", "WriteInstrument", "WriteSessionHistory", "WriteSession", "WriteClient", "WriteClinic");
        }

        /// <summary>
        /// What the process exit runs: Stop reads the results back and cleans up.
        /// </summary>
        protected static void Exit(object template)
        {
            // IsStarted is set to true first, as a started template would have it, and then Stop
            // runs.
            template.GetType().GetProperty("IsStarted").SetValue(template, true);
            Run(template, "Stop");
        }

        /// <summary>
        /// TrimEnd drops a trailing newline or spaces, so a test can compare the file's content
        /// directly.
        /// </summary>
        protected string Text(string name) { return File.ReadAllText(Path.Combine(Dir, name)).TrimEnd(); }
        protected void Put(string name, string text) { File.WriteAllText(Path.Combine(Dir, name), text); }
    }
}
