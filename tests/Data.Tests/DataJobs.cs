/*
 * Exercises the data layer's classes one job at a time against a SqlServerStub database. The jobs
 * cover clients, examiners and users with groups and permissions, clinics, the encryption key,
 * instruments, sessions with tests, pictures, schedules and log entries. Through IClassFixture,
 * xUnit builds one SqlServerStub for the whole class and disposes it after the last test, so all
 * tests share one database while each opens its own connection. Assertions therefore stick to the
 * ids of rows the test itself created, or use Contains where rows from other tests may also
 * appear.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Xunit;
using ZenveNo.WELBEVIO;

// The jobs of the 005 data layer, each through its classes against the SQL Server stand-in.
public class DataJobs : IClassFixture<SqlServerStub>
{
    readonly SqlServerStub db;

    public DataJobs(SqlServerStub db) { this.db = db; }

    /// <summary>
    /// Reads one column of the first table as ints, fld_id unless another is named; the unboxing
    /// cast throws InvalidCastException on a NULL or a column that is not int.
    /// </summary>
    internal static int[] Ids(DataSet ds, string column = "fld_id")
    {
        return ds.Tables[0].Rows.Cast<DataRow>().Select(r => (int)r[column]).ToArray();
    }

    /// <summary>
    /// The same seed always gives the same bytes, so a failure repeats from run to run.
    /// </summary>
    static byte[] Bytes(int length, int seed)
    {
        byte[] b = new byte[length];
        new Random(seed).NextBytes(b);
        return b;
    }

    [Fact]
    public void ClientIsSavedLoadedFoundUpdatedAndDeleted()
    {
        using (SqlConnection cn = db.Open())
        {
            // An apostrophe in the last name and a non-ASCII first letter must survive saving,
            // loading and searching.
            Client client = new Client { Connection = cn, FirstName = "Åsa", LastName = "O'Neill", BirthDate = "03/14/1961 00:00:00", Male = false, DefaultExaminerId = 59, XmlInfo = "<root/>", Category1 = "Adult" };
            client.SaveNew();

            Client loaded = new Client { Connection = cn, Id = client.Id };
            loaded.Load();
            Assert.Equal(new object[] { "Åsa", "O'Neill", false, "03/14/1961 00:00:00", 59, "<root/>", "Adult" },
                new object[] { loaded.FirstName, loaded.LastName, loaded.Male, loaded.BirthDate, loaded.DefaultExaminerId, loaded.XmlInfo, loaded.Category1 });
            // A leading part of the last name finds this client and no other row in the shared
            // database.
            Assert.Equal(new[] { client.Id }, Ids(new Client { Connection = cn, LastName = "O'Ne" }.List()));
            // A client saved without a person type reads back type 1.
            Assert.Equal(1, loaded.GetPersonTypeList().Tables[0].Rows[0]["fld_person_type_id"]);

            loaded.City = "Lund";
            loaded.Save();
            Client again = new Client { Connection = cn, Id = client.Id };
            again.Load();
            Assert.Equal("Lund", again.City);

            again.Delete();
            Assert.Empty(Ids(new Client { Connection = cn, Id = client.Id }.List()));
        }
    }

    [Fact]
    public void ExaminerAndUserWithGroups()
    {
        using (SqlConnection cn = db.Open())
        {
            Examiner examiner = new Examiner { Connection = cn, FirstName = "Eva", Title = "Audiologist", Evaluator = true, FirmId = 1 };
            examiner.SaveNew();
            Examiner loaded = new Examiner { Connection = cn, Id = examiner.Id };
            loaded.Load();
            Assert.Equal(new object[] { "Eva", "Audiologist", true, 1 }, new object[] { loaded.FirstName, loaded.Title, loaded.Evaluator, loaded.FirmId });

            // The user takes the examiner's Id, so loading by user name later returns that same
            // id.
            User user = new User { Connection = cn, Id = examiner.Id, Username = "eva", Password = "secret", Enabled = true };
            user.SaveNew();
            // Group 2 is the one the later assertion reads back by the name Users.
            user.AddUserGroup(2);
            PermissionItem permission = new PermissionItem { Connection = cn, Code = "7", PermissionName = "EditClients" };
            permission.SaveNew();
            // Read and Update are combined flags, so the permission grants both and nothing more.
            new Group { Connection = cn, Id = 2 }.AddPermission(permission.Id, PermissionTypes.Read | PermissionTypes.Update);

            User found = new User { Connection = cn, Username = "eva" };
            found.Load();
            Assert.Equal(examiner.Id, found.Id);
            Assert.Equal("Users", found.GetUserGroups().Tables[0].Rows[0]["fld_groupname"]);
            Assert.Contains(examiner.Id, Ids(new Group { Connection = cn, Id = 2 }.GetUserList(), "fld_person_id"));
            Assert.Contains("EditClients", new Group { Connection = cn, Id = 2 }.GetPermissionList().Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["fld_permissionname"]));
            // The permission is checked three ways: by name, by the numeric code 7 that it was
            // saved with as text, and for Delete, which was never granted.
            Assert.True(found.HasPermission("EditClients", PermissionTypes.Read));
            Assert.True(found.HasPermission(7, PermissionTypes.Update));
            Assert.False(found.HasPermission("EditClients", PermissionTypes.Delete));
        }
    }

    [Fact]
    public void ClinicIsSavedListedAndDeleted()
    {
        using (SqlConnection cn = db.Open())
        {
            Clinic clinic = new Clinic { Connection = cn, Name = "Hörcentralen", City = "Malmö", CountryId = 1053 };
            clinic.SaveNew();
            Clinic loaded = new Clinic { Connection = cn, Id = clinic.Id };
            loaded.Load();
            Assert.Equal("Hörcentralen", loaded.Name);
            Assert.Contains(clinic.Id, Ids(new Clinic { Connection = cn }.List()));

            loaded.Delete();
            Clinic gone = new Clinic { Connection = cn, Id = clinic.Id };
            gone.Load();
            // Loading an id whose row was deleted leaves Id at 0, which is how the test sees that
            // the row is gone.
            Assert.Equal(0, gone.Id);
        }
    }

    [Fact]
    public void EncryptionKeyIsKeptWhenTheNewKeyIsRefused()
    {
        using (SqlConnection cn = db.Open())
        {
            EncryptionKey key = new EncryptionKey { Connection = cn };
            key.GetKey();
            string stored = key.Key + key.InitialisationVector;
            // The table now takes only keys of 44 + 24 characters, so the insert of a shorter key fails after the delete.
            new SqlCommand("ALTER TABLE t_key ADD fld_size int CHECK (length(fld_key) = 68)", cn).ExecuteNonQuery();

            // Key and vector are each 22 letters plus ==, 24 characters, so the insert breaks the
            // check just added. The test passes only if the refused SetKey leaves the earlier key
            // and vector in place.
            Assert.Throws<SqlException>(() => key.SetKey(new string('A', 22) + "==", new string('B', 22) + "=="));
            EncryptionKey again = new EncryptionKey { Connection = cn };
            again.GetKey();
            Assert.Equal(stored, again.Key + again.InitialisationVector);
            // Exactly one row: no second key, and not an empty table after the failed replace.
            Assert.Equal(1, new SqlCommand("SELECT COUNT(*) FROM t_key", cn).ExecuteScalar());
        }
    }

    [Fact]
    public void InstrumentOfHardwareInAHardwareGroup()
    {
        using (SqlConnection cn = db.Open())
        {
            Hardware hardware = new Hardware { Connection = cn, InstrumentName = "AT235h", IsVisible = true };
            hardware.SaveNew();
            HardwareGroup group = new HardwareGroup { Connection = cn, GroupName = "Impedance", IsVisible = true };
            group.SaveNew();
            Instrument instrument = new Instrument { Connection = cn, FirmId = 1, GroupId = group.Id, HardwareId = hardware.Id, InstrumentName = "Room 2", BaudRate = 9600, Comport = 3 };
            instrument.SaveNew();

            Instrument loaded = new Instrument { Connection = cn, Id = instrument.Id };
            loaded.Load();
            // Usb was never set and reads back false.
            Assert.Equal(new object[] { "Room 2", hardware.Id, group.Id, 9600, 3, false }, new object[] { loaded.InstrumentName, loaded.HardwareId, loaded.GroupId, loaded.BaudRate, loaded.Comport, loaded.Usb });
            // Listing by group with IsVisible returns only this instrument.
            Assert.Equal(new[] { instrument.Id }, Ids(new Instrument { Connection = cn, GroupId = group.Id, IsVisible = true }.List()));
            // Without an Id, Load finds the instrument by its name within its group.
            Instrument byName = new Instrument { Connection = cn, InstrumentName = "Room 2", GroupId = group.Id };
            byName.Load();
            Assert.Equal(instrument.Id, byName.Id);
            HardwareGroup module = new HardwareGroup { Connection = cn, Id = group.Id };
            module.Load();
            Assert.Equal("Impedance", module.GroupName);
        }
    }

    [Fact]
    public void SessionGroupSessionAndTestWithBinaryData()
    {
        using (SqlConnection cn = db.Open())
        {
            Client client = new Client { Connection = cn, LastName = "Sessions" };
            client.SaveNew();
            // The invariant culture fixes the format of the date text, whatever culture the tests
            // run in.
            SessionGroup group = new SessionGroup { Connection = cn, CreateDate = DateTime.Today.ToString(CultureInfo.InvariantCulture), Description = "Visit" };
            group.SaveNew();
            client.AddSessionGroup(group.Id, 59);
            Session session = new Session { Connection = cn, SessionGroupId = group.Id, ExaminerId = 59, HardwareId = 1, HardwareGroupId = 1, SessionName = "ABR", SessionSettings = "<settings/>" };
            session.SaveNew();
            // All 100,000 bytes from seed 1 must come back byte for byte.
            byte[] data = Bytes(100000, 1);
            Test test = new Test { Connection = cn, SessionId = session.Id, TestData = data, TestName = "Left" };
            test.SaveNew();

            Test loaded = new Test { Connection = cn, Id = test.Id };
            loaded.Load();
            Assert.Equal(data, loaded.TestData);
            Assert.Equal("Left", loaded.TestName);
            Assert.Equal(new[] { test.Id }, Ids(session.GetTestList()));
            Assert.Equal(new[] { session.Id }, Ids(new Session { Connection = cn, SessionGroupId = group.Id }.List()));
            Client loadedClient = new Client { Connection = cn, Id = client.Id };
            loadedClient.Load();
            // The client's last session group is the one just linked, and it holds one session.
            Assert.Equal(group.Id, loadedClient.GetLastSessionGroupId());
            Assert.Equal(1, loadedClient.GetSessionCount());

            // A test row whose data is NULL is loaded, renamed and saved.
            int empty = Convert.ToInt32(new SqlCommand("INSERT INTO t_test (fld_session_id, fld_testname) VALUES (" + session.Id + ", N'Right'); SELECT @@IDENTITY", cn).ExecuteScalar());
            // This row was inserted with no test data; loading, renaming and saving it must keep
            // TestData null rather than fail.
            Test right = new Test { Connection = cn, Id = empty };
            right.Load();
            right.TestName = "Right ear";
            right.Save();
            Test saved = new Test { Connection = cn, Id = empty };
            saved.Load();
            Assert.Equal("Right ear", saved.TestName);
            Assert.Null(saved.TestData);
        }
    }

    [Fact]
    public void SessionRowThatCannotBeReadLeavesTheConnectionUsable()
    {
        using (SqlConnection cn = db.Open())
        {
            // A session row written without its examiner (NULL), as another program may leave it.
            int id = Convert.ToInt32(new SqlCommand("INSERT INTO t_session (fld_sessionname) VALUES (N'Unread'); SELECT @@IDENTITY", cn).ExecuteScalar());
            // ThrowsAny also accepts subclasses of InvalidCastException.
            Assert.ThrowsAny<InvalidCastException>(() => new Session { Connection = cn, Id = id }.Load());

            // Without multiple active result sets, a SqlConnection allows one open reader at a
            // time, so this save succeeds only if the failed Load released its reader.
            Client client = new Client { Connection = cn, LastName = "After" };
            client.SaveNew();
            Assert.NotEqual(0, client.Id);
        }
    }

    [Fact]
    public void ClientPictureFile()
    {
        using (SqlConnection cn = db.Open())
        {
            Client client = new Client { Connection = cn, LastName = "Picture" };
            client.SaveNew();
            byte[] png = Bytes(5000, 2);
            // File here is the data layer's class, not the System.IO one, since System.IO is not
            // imported in this file.
            File file = new File { Connection = cn, PersonId = client.Id, Picture = png, IsPicture = true, Extension = ".png", FileTypeId = 1, Size = png.Length, Width = 20, Height = 30 };
            file.SaveNew();

            File read = new File { Connection = cn };
            // Fetches the picture by the client's person id, not by the file's own id.
            read.GetFile(client.Id);
            Assert.Equal(file.Id, read.Id);
            Assert.Equal(png, read.Picture);
            Assert.True(read.IsPicture);
        }
    }

    [Fact]
    public void ScheduleOfToday()
    {
        using (SqlConnection cn = db.Open())
        {
            Client client = new Client { Connection = cn, LastName = "Scheduled" };
            client.SaveNew();
            // Starting at 23:00 today and ending at midnight keeps the entry after the current
            // time for most of the day.
            string start = DateTime.Today.AddHours(23).ToString(CultureInfo.InvariantCulture);
            Schedule schedule = new Schedule { Connection = cn, PersonId = client.Id, ExaminerId = 59, TypeId = 1, StartDate = start, EndDate = DateTime.Today.AddHours(24).ToString(CultureInfo.InvariantCulture) };
            schedule.SaveNew();

            Schedule next = new Schedule { Connection = cn, PersonId = client.Id };
            next.GetNextSchedule();
            Assert.Equal(schedule.Id, next.Id);
            Assert.Equal(start, next.StartDate);
            // Listing with WithSchedule set still returns this client.
            Assert.Equal(new[] { client.Id }, Ids(new Client { Connection = cn, Id = client.Id, WithSchedule = true }.List()));
        }
    }

    [Fact]
    public void LogEntry()
    {
        using (SqlConnection cn = db.Open())
        {
            // The constructor's 59 shows up as <User>59</User> in the stored event text.
            Log log = new Log(59) { Connection = cn, Event = "Client <b>exported</b>" };
            log.SaveNew();
            Log loaded = new Log { Connection = cn, Id = log.Id };
            loaded.Load();
            // The stored Event equals the saved object's Event and also contains the wrapper, so
            // the wrapper is already in log.Event, added by the setter or by SaveNew.
            Assert.Equal(log.Event, loaded.Event);
            Assert.Contains("<User>59</User><text>Client <b>exported</b></text>", loaded.Event);
            // Searching on a fragment of the event text finds exactly this entry.
            Assert.Equal(new[] { log.Id }, Ids(new Log { Connection = cn, Event = "<b>exported</b>" }.List()));
        }
    }
}
