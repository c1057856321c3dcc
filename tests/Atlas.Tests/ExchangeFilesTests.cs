/*
 * Each test builds a module's process template on the scratch folder Dir and writes the exchange
 * files. It then puts files into Dir as the answering program would and calls Exit, which reads
 * them back. Finally it checks the sessions on Patient and the files left in Dir. Writing comes
 * before Exit in every run, and each reader depends on the names and suffixes that the writers
 * chose. Reflection reaches private members where a step would otherwise open a WPF dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo;
using ZALNERO.Atlas.Interface.Zenmeto2.EyeSeeCam;
using Xunit;

namespace Atlas.Tests.Exchange
{
    /// <summary>
    /// Each module's exchange files: written from the selected patient, clinic, examiner and
    /// sessions, then, after the program has answered in the folder, read back as sessions and tests.
    /// </summary>
    public class ExchangeFilesTests : ExchangeTest
    {
        /// <summary>
        /// The ASCII unit separator, which separates the fields of VNG session and test data in
        /// these tests.
        /// </summary>
        const char U = (char)31;

        [Fact]
        public void AbrisReadsBackTheEditFileAndTeoaeANewMeasurementInYesaud()
        {
            // The third argument is the ear side of the session's test. The new TEOAE session
            // below takes it back as EarSideId 2.
            var old = AddSession(Mod, new DateTime(2020, 1, 2), 2, "OLD");
            Db.SelectedSession = old;
            var abris = new AbrisProcessTemplate(Db, Dir, "Ep10", Mod, "editERA.iad");
            WriteAll(abris);
            // cpr.iad holds the patient as one line of quoted, comma-separated fields, with the
            // module name repeated among them.
            Assert.Equal("\"Anna\",\"Berg\",\"19610307\",\"123\",\"Main St 2\",\"Town\",\"ST\",\"1000\",\"\",\"2019-11-05\",\"EE\",\"\",\"\",\"F\",\"555\",\"Ep10\",\"0\",\"Ep10\",\"a@b.c\"", Text("cpr.iad"));
            Assert.Equal("\"1\",\"" + Guid.Empty + "\",\"Clinic\",\"Road 5\",\"City\",\"\",\"\",\"\",\"\",\"\",\"20010203\",\"c@d.e\"", Text("company.iad"));
            // set.iad ends with the folder's own name, not its full path.
            Assert.Equal("\"\",\"EP10.100\",0,\"USB\",\"" + new DirectoryInfo(Dir).Name + "\"", Text("set.iad"));
            Assert.Equal("ZenmeToII", Text("appname.iad"));
            Assert.Equal("OLD", Text("hist.iad"));
            // With a session selected, its data is written both as the history and as the file to
            // edit.
            Assert.Equal("OLD", Text("editERA.iad"));

            Put("editERA.iad", "EDITED");
            Put("measurename.iad", "Abris run");
            Exit(abris);
            // Once the program has replaced editERA.iad and named the run, Exit puts both into the
            // selected session instead of adding one, and the folder is emptied.
            Assert.Equal(new[] { "EDITED" }, old.Data);
            Assert.Equal("Abris run", old.Name);
            Assert.Empty(Directory.GetFiles(Dir));

            // The program answers with a new measurement; the ear side handed over comes back.
            var teoae = new TeOaeProcessTemplate(Db, Dir, "EclipseTE", Mod, "editTEOAE.iad");
            WriteAll(teoae);
            Assert.StartsWith("\"\",\"EclipseTE.100\"", Text("set.iad"));
            // Removing the edit file and leaving yesaud.iad makes Exit add a new session rather
            // than edit one.
            File.Delete(Path.Combine(Dir, "editTEOAE.iad"));
            Put("yesaud.iad", "NEW");
            Put("measurename.iad", "Te run");
            Exit(teoae);
            // The newly added session is the last one in the patient's list.
            var added = (Session)Patient.All.Last();
            Assert.Equal(new[] { "NEW" }, added.Data);
            Assert.Equal(2, added.List[0].EarSideId);
            Assert.Equal("Te run", added.Name);
            Assert.Equal(Mod, added.ModuleId);
        }

        [Fact]
        public void AssrReadsResultXmlIntoANewSessionAndDpoaeHandsOverItsHistory()
        {
            // The session's create date and time name the history XML that the ASSR template
            // writes, which is deleted below.
            var old = AddSession(Mod, new DateTime(2020, 1, 2, 3, 4, 5), 2, "<x/>");
            Db.SelectedSession = old;
            var assr = new AssrProcessTemplate(Db, Dir, "EclipseASSR", Mod, "editERA.iad");
            WriteAll(assr);
            Assert.StartsWith("\"\",\"EclipseASSR\",0,\"USB\"", Text("set.iad"));
            Assert.Equal("<x/>", Text("editERA.iad"));
            // The program takes the history XML and leaves its result.
            File.Delete(Path.Combine(Dir, "2020-01-02 - 03-04-05.xml"));
            Put("21 result.xml", "<r><SessionName>Assr run</SessionName></r>");
            Exit(assr);
            // The name of the new session is read from the SessionName element of the result XML.
            var added = (Session)Patient.All.Last();
            Assert.Equal(new[] { "<r><SessionName>Assr run</SessionName></r>" }, added.Data);
            Assert.Equal("Assr run", added.Name);
            Assert.Equal(2, added.List[0].EarSideId);
            Assert.Empty(Directory.GetFiles(Dir));

            var dpoae = new DpOaeProcessTemplate(Db, Dir, "EclipseDP", Mod, "editERA.iad");
            WriteAll(dpoae);
            Assert.StartsWith("\"\",\"EclipseDP.100\"", Text("set.iad"));
            // The DPOAE history puts the newest session first, so the ASSR result comes before the
            // old data.
            Assert.Equal("<r><SessionName>Assr run</SessionName></r><x/>", Text("hist.iad"));
        }

        [Fact]
        public void EpJoinsTheChunkFilesIntoANewSessionWhenContinueIadAppears()
        {
            var old = AddSession(Mod, new DateTime(2020, 1, 2), 1, "H1");
            // Built before its folder exists, so no folder watcher races the Stop called here.
            Directory.Delete(Dir);
            var ep = new EpProcessTemplate(Db, Dir, "EclipseEP", Mod, "editERA.iad");
            Directory.CreateDirectory(Dir);
            WriteAll(ep);
            Assert.Equal("H1", Text("hist.iad"));
            // sessionIds.iad lists the session whose history was written.
            Assert.Equal(old.Id.ToString(), Text("sessionIds.iad"));

            Put("backupfile1.iad", "HEAD1");
            // The expected data below shows that only the text after the '#' in a later chunk is
            // kept, and that a carriage return ends the joined text.
            Put("backupfile2.iad", "xxABRS00#PART2");
            Put("measurename.iad", "Ep run");
            // An empty continue.iad is enough to make Exit join the chunks.
            Put("continue.iad", "");
            Exit(ep);
            var added = (Session)Patient.All.Last();
            Assert.Equal(new[] { "HEAD1PART2\r" }, added.Data);
            Assert.Equal("Ep run", added.Name);
            Assert.Empty(Directory.GetFiles(Dir, "backupfile*"));
            // The history is written again with the new session ahead of the old one.
            Assert.Equal("HEAD1PART2\rH1", Text("hist.iad"));
        }

        [Fact]
        public void VngHandsOverBackupFilesAndAppliesTheProgramsCreateEditAndDelete()
        {
            // A session's data is its fields joined by U, with its create date among them. Each
            // further argument becomes a test whose data goes to its own backup file.
            var s1 = AddSession(Mod, new DateTime(2020, 1, 2, 3, 4, 5), 1, $"xS1{U}a{U}2020-01-02 03:04:05{U}b", "T1");
            var s2 = AddSession(Mod, new DateTime(2020, 2, 2), 1, $"xS2{U}a{U}2020-02-02 00:00:00{U}b", "U1");
            Patient.XmlInfo = "<root><VNG><documents><![CDATA[doc1]]></documents></VNG></root>";
            var vng = new VngProcessTemplate(Db, Dir, "VNG", Mod);
            Run(vng, "WriteInstrument", "WriteClient", "WriteClinic");
            // WriteSessionHistory first asks about leftovers in a WPF dialog; its writers run here.
            var sessions = Patient.Sessions.ToList();
            new SessionHistoryWriter(sessions, Dir).Write();
            new DocumentListWriter(Patient, "VNG", Path.Combine(Dir, "doclist.iad")).Write();
            new SessionIdWriter(sessions, Mod, Path.Combine(Dir, "sessionIds.iad")).Write();
            // Backup file names carry a three-digit session number and then a three-digit test
            // number, so backupfile002001 is the first test of the second session.
            Assert.Equal("T1", Text("backupfile001001.iad"));
            Assert.Equal("U1", Text("backupfile002001.iad"));
            Assert.Equal("doc1", Text("doclist.iad"));
            // Each session id is preceded by '#'.
            Assert.Equal("#" + s1.Id + "#" + s2.Id, Text("sessionIds.iad"));
            Assert.EndsWith("\"a@b.c\",\"42\"", Text("cpr.iad"));

            // The program marks an edited test "e" and a deleted one "d", and adds tests as "c".
            File.Move(Path.Combine(Dir, "backupfile001001.iad"), Path.Combine(Dir, "backupfile001001e.iad"));
            Put("backupfile001001e.iad", "T1b");
            Put("backupfile001002c.iad", $"x{U}Added{U}c");
            File.Move(Path.Combine(Dir, "backupfile002001.iad"), Path.Combine(Dir, "backupfile002001d.iad"));
            Put("backupfile003000c.iad", $"xNew{U}a{U}2022-03-03 00:00:00{U}b");
            Put("doclist.iad", "doc2");
            Exit(vng);
            Assert.Equal(new[] { $"xS1{U}a{U}2020-01-02 03:04:05{U}b", "T1b", $"x{U}Added{U}c" }, s1.Data);
            Assert.Equal("Added", s1.List[2].Name);
            // After the deletion, s2 itself is gone from the list, and a session with its create
            // date that holds only its header data takes its place.
            Assert.DoesNotContain(s2, Patient.All);
            Assert.Equal(new[] { $"xS2{U}a{U}2020-02-02 00:00:00{U}b" }, ((Session)Patient.All.Single(s => s.CreateDate == s2.CreateDate)).Data);
            var s3 = (Session)Patient.All.Single(s => s.Name == "New");
            // The new session's create date is read from the date field in its data.
            Assert.Equal(new DateTime(2022, 3, 3), s3.CreateDate);
            Assert.Equal(new[] { $"xNew{U}a{U}2022-03-03 00:00:00{U}b" }, s3.Data);
            Assert.Contains("doc2", Patient.XmlInfo);
            Assert.Empty(Directory.GetFiles(Dir));
        }

        [Fact]
        public void EscWritesMatFilesByProtocolNameAndReadsEveryOneBack()
        {
            // The file goes back into a session's first test, so it holds that test's data.
            var e1 = AddSession(Mod, new DateTime(2020, 1, 2), 1, "M1", "N1");
            // The protocol's settings hold, as UTF-8 bytes, the name of the file the session is
            // written to.
            e1.Protocol.Settings = Encoding.UTF8.GetBytes("E1.mat");
            var esc = new EscProcessTemplate(Db, Dir, "EyeSeeCam", Mod);
            Run(esc, "WriteClient");
            // WriteSessionHistory first asks about leftover .mat files in a WPF dialog; its writer runs here.
            new EscSessionWriter(Db, Patient.Sessions.ToList(), Dir, "").Write();
            Assert.Equal("M1", Text("E1.mat"));
            // Leftovers are saved to the patient cpr.iad names.
            var readFileClient = typeof(EscProcessTemplate).GetMethod("ReadFileClient", BindingFlags.Instance | BindingFlags.NonPublic);
            // ReadFileClient maps the names in cpr.iad back to the current patient.
            Assert.Same(Patient, readFileClient.Invoke(esc, new object[] { Path.Combine(Dir, "cpr.iad") }));

            Put("E1.mat", "M1b");
            // Files that match no session's protocol become new sessions named "ESC Session".
            Put("E2.mat", "M2");
            Put("E3.mat", "M3");
            Exit(esc);
            Assert.Equal(new[] { "M1b", "N1" }, e1.Data);
            // Skip(1) leaves out e1. The data is sorted because the test does not rely on the
            // order in which the new sessions are added.
            Assert.Equal(new[] { "M2", "M3" }, Patient.All.Skip(1).SelectMany(s => ((Session)s).Data).OrderBy(d => d));
            Assert.Equal("ESC Session", Patient.All.Last().Name);
            Assert.Empty(Directory.GetFiles(Dir));
        }

        [Fact]
        public void CsvvWritesCsvFilesByProtocolNameAndReadsEveryOneBack()
        {
            // As for ESC, the file holds the first test's data.
            var c1 = AddSession(Mod, new DateTime(2020, 1, 2), 1, "a;b", "x");
            c1.Protocol.Settings = Encoding.UTF8.GetBytes("C1.csv");
            var csvv = new CsvvProcessTemplate(Db, Dir, "CSVV", Mod);
            WriteAll(csvv);
            Assert.Equal("a;b", Text("C1.csv"));
            // In the CSVV cpr.iad the street and the house number are separate fields, and the
            // examiner's name is included.
            Assert.Equal("\"Anna\",\"Berg\",\"123\",\"19610307\",\"F\",\"Main St\",\"2\",\"1000\",\"Town\",\"\",\"ST\",\"CY\",\"555\",\"666\",\"777\",\"a@b.c\",\"Eva Ek\",\"\"", Text("cpr.iad"));
            Assert.StartsWith("\"Clinic\",\"VAT9\",\"Road\",\"5\"", Text("company.iad"));

            Put("C1.csv", "a;c");
            // Both the .svv answer and the .csv answer become new sessions.
            Put("R2.svv", "s");
            Put("R3.csv", "r");
            Exit(csvv);
            // Only the first test's data is replaced; the second test keeps "x".
            Assert.Equal(new[] { "a;c", "x" }, c1.Data);
            Assert.Equal(new[] { "r", "s" }, Patient.All.Skip(1).SelectMany(s => ((Session)s).Data).OrderBy(d => d));
            Assert.Equal("CSVV Session", Patient.All.Last().Name);
            Assert.Empty(Directory.GetFiles(Dir));
        }

        [Fact]
        public void ReadersKeepTheirFilesAndPassOnASaveTheDatabaseRefuses()
        {
            var old = AddSession(Mod, new DateTime(2020, 1, 2), 1, "OLD", "T1");
            old.Protocol.Settings = Encoding.UTF8.GetBytes("E1.mat");
            AddSession(Mod, new DateTime(2020, 1, 3), 1, "a;b").Protocol.Settings = Encoding.UTF8.GetBytes("C1.csv");
            // SaveDenied makes the patient refuse to save, so every reader below is expected to
            // throw DatabasePermissionException.
            Patient.SaveDenied = true;
            var files = new[] { "yesaud.iad", "editERA.iad", "backupfile1.iad", "C1.csv", "E1.mat", "backupfile001001e.iad" };
            foreach (var name in files)
                Put(name, "NEW");
            var readers = new Reader[]
            {
                new SessionReader(Db, Path.Combine(Dir, "yesaud.iad"), App, Mod, 1, null),
                new EditSessionReader(Db, old, Path.Combine(Dir, "editERA.iad"), App, Mod, 1),
                new EpSessionReader(Db, Path.Combine(Dir, "backupfile1.iad"), App, Mod, 1),
                new CsvvSessionReader(Db, Dir, 3, Patient, Mod, App),
                new EscSessionReader(Db, Dir, Patient, Mod, App),
                new VngEditSessionReader(Db, "001", old, Dir, 3)
            };
            foreach (var reader in readers)
                Assert.Throws<DatabasePermissionException>(() => reader.Read());
            // No reader deletes its file when the save is refused, so every answer stays in the
            // folder to be read again.
            Assert.Equal(files.OrderBy(f => f), Directory.GetFiles(Dir).Select(Path.GetFileName).OrderBy(f => f));
        }

        [Fact]
        public void ARunWhoseSaveIsRefusedKeepsItsResultAndStillHandsBackControl()
        {
            Patient.SaveDenied = true;
            var teoae = new TeOaeProcessTemplate(Db, Dir, "EclipseTE", Mod, "editTEOAE.iad");
            var exited = false;
            // Exited is how the template hands control back once reading has ended.
            teoae.Exited = () => exited = true;
            Put("yesaud.iad", "NEW");
            Exit(teoae);
            // Exited is still called after the refused save, and yesaud.iad stays in place.
            Assert.True(exited);
            Assert.Equal("NEW", Text("yesaud.iad"));
        }

        [Fact]
        public void ThumbnailPagesScaleAnImageLargerThanThePageDownToIt()
        {
            var scale = typeof(ImageReader).GetMethod("Scale", BindingFlags.Static | BindingFlags.NonPublic);
            // Fitting 1320 by 1000 into 660 by 500 gives a ratio of 0.5 on both axes, so the image
            // is halved.
            Assert.Equal(0.5f, (float)scale.Invoke(null, new object[] { new Size(1320, 1000), new Size(660, 500) }));
        }
    }
}
