// MeasuringProgram: a stand-in for the instrument programs the measuring modules start, for runs and
// tests here, NOT part of the product. A module (006 ERA/TEOAE, 010 IAP, 012 DPOAE, 014 VNG) starts
// it in its module folder; it tells the module by the folder's name and the software id in set.iad,
// reads the files the module wrote and writes the result files that module reads back, then exits.
// Every result holds a record "<folder>|<set.iad line>|<first> <last> (from cpr.iad)|run <n>", n-1
// being the records in hist.iad (VNG: the sessions exported to it) the module handed over.
//   ERA, TEOAE, IAP, DPOAE: given an edit file (edit*.iad) it appends "edited <record>" to it (the
//     edit case); else it writes the record to YESAUD.iad and the session name to measurename.iad.
//     EPX5 (software id EclipseEP.*) writes it as chunks BackupFile1.iad and BackupFile2.iad, the
//     second with the "ABRS00" + 1 byte header the module strips when joining.
//   VNG: without exported sessions (backupfileNNN000.iad) it writes two sessions, each a header
//     backupfileNNN000c.iad (fields split by char 31: name, "header", date, ..., description) and
//     tests NNN001c, NNN002c; with exported sessions it edits test 1 of session 1 (NNN001e) and
//     deletes the last test of the last session (NNNTTTd). It appends the record to doclist.iad.
// Usage: the module's .i2a names this exe (mono runs it when started as a program).
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MeasuringProgram
{
    internal static class Program
    {
        private static void Main()
        {
            string folder = Path.GetFileName(Environment.CurrentDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string[] cpr = FirstLine("cpr.iad").Split(',').Select(f => f.Trim('"')).ToArray();
            string set = FirstLine("set.iad");
            string record = folder + "|" + set + "|" + cpr[0] + " " + cpr[1] + "|run ";

            if (folder == "VNG")
            {
                Vng(record);
                return;
            }

            string hist = File.Exists("hist.iad") ? File.ReadAllText("hist.iad") : "";
            record += (Regex.Matches(hist, @"\|run ").Count + 1) + "\r\n";
            string[] edit = Directory.GetFiles(".", "edit*.iad");
            if (edit.Length > 0)
            {
                File.AppendAllText(edit[0], "edited " + record);
                return;
            }

            if (set.StartsWith("\"EclipseEP."))
            {
                File.WriteAllText("BackupFile1.iad", record.Substring(0, record.Length / 2));
                File.WriteAllText("BackupFile2.iad", "ABRS002" + record.Substring(record.Length / 2));
            }
            else
                File.WriteAllText("YESAUD.iad", record);
            File.WriteAllText("measurename.iad", set.Split('.')[0].Trim('"') + "\r\n");
        }

        private static void Vng(string record)
        {
            char sep = (char)31;
            string[] exported = Directory.GetFiles(".", "backupfile*.iad").Select(Path.GetFileName).Where(f => Regex.IsMatch(f, @"^backupfile\d{6}\.iad$")).OrderBy(f => f).ToArray();
            int sessions = exported.Count(f => f.EndsWith("000.iad"));
            record += (sessions + 1);

            if (sessions == 0)
            {
                // The module takes a session with the same date as the same session, so the dates
                // keep clear of the sessions the other modules store at the moment they save.
                DateTime now = DateTime.Now.AddHours(-1);
                for (int s = 1; s <= 2; s++)
                {
                    string date = now.AddSeconds(s - 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    string nr = s.ToString("000");
                    File.WriteAllText("backupfile" + nr + "000c.iad", string.Join(sep.ToString(), "SVNG session " + s, "header", date, "", "", "", record));
                    for (int t = 1; t <= 2; t++)
                        File.WriteAllText("backupfile" + nr + t.ToString("000") + "c.iad", string.Join(sep.ToString(), "T", "test " + s + "." + t, record));
                }
            }
            else
            {
                if (File.Exists("backupfile001001.iad"))
                    File.WriteAllText("backupfile001001e.iad", File.ReadAllText("backupfile001001.iad") + sep + "edited " + record);
                string last = exported.Last(f => f.StartsWith("backupfile" + sessions.ToString("000")));
                if (!last.EndsWith("000.iad"))
                    File.WriteAllText(last.Replace(".iad", "d.iad"), "");
            }

            string doclist = File.Exists("doclist.iad") ? File.ReadAllText("doclist.iad") : "";
            File.WriteAllText("doclist.iad", doclist + record + "\r\n");
        }

        private static string FirstLine(string file)
        {
            using (StreamReader reader = new StreamReader(file, Encoding.UTF8))
                return reader.ReadLine() ?? "";
        }
    }
}
