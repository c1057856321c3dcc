using System;
using System.Data.Services.Client;

namespace ZALNERO.Atlas.Adapter.DataService
{
    /// <summary>
    /// Client context of the host's data service. Each entity set is queried through the property
    /// of its name, and new entities are added through AddTo&lt;set&gt;; SaveChanges sends them.
    /// </summary>
    public class Entities : DataServiceContext
    {
        public Entities(Uri serviceRoot) : base(serviceRoot)
        {
            // A lookup by key that finds nothing gives no entity instead of an error.
            IgnoreResourceNotFoundException = true;
        }

        public DataServiceQuery<Clinic> Clinic { get { return CreateQuery<Clinic>("Clinic"); } }

        public DataServiceQuery<Examiner> Examiner { get { return CreateQuery<Examiner>("Examiner"); } }

        public DataServiceQuery<File> File { get { return CreateQuery<File>("File"); } }

        public DataServiceQuery<GlobalSettings> GlobalSettings { get { return CreateQuery<GlobalSettings>("GlobalSettings"); } }

        public DataServiceQuery<Patient> Patient { get { return CreateQuery<Patient>("Patient"); } }

        public DataServiceQuery<Session> Session { get { return CreateQuery<Session>("Session"); } }

        public DataServiceQuery<Test> Test { get { return CreateQuery<Test>("Test"); } }

        public void AddToExaminer(Examiner examiner)
        {
            AddObject("Examiner", examiner);
        }

        public void AddToLog(Log log)
        {
            AddObject("Log", log);
        }

        public void AddToSession(Session session)
        {
            AddObject("Session", session);
        }

        public void AddToTest(Test test)
        {
            AddObject("Test", test);
        }
    }
}
