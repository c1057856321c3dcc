// GdtPatients: a short example, not part of the program. It shows 007's LoadedClients, the dialog made for a GDT
// import the program does not hold: the patients given on the command line are listed, those the database
// already holds start unticked, and after OK the patients left to import are printed.
// Usage: mono GdtPatients.exe "<connection string>" [<first name> <surname> <patient number> <birth date ddMMyyyy>]...
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Windows.Forms;
using ZALNERO.MIA.GDT;
using ZALNERO.MIA.GDT.Data;
using ZenveNo.WELBEVIO;

namespace GdtPatients
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            SqlConnection connection = new SqlConnection(args[0]);
            connection.Open();
            GdtClientCollection patients = new GdtClientCollection();
            for (int i = 1; i + 3 < args.Length; i += 4)
            {
                ((IList)patients).Add(new GdtClient { FirstName = args[i], SurName = args[i + 1], PatientNumber = args[i + 2], BirthDate = args[i + 3] });
            }

            // The dialog looks the patients up through the program's own MIA.
            IMia mia = new ZenveNo.WELBEVIO.Shell.Mia(connection);
            using (LoadedClients dialog = new LoadedClients(ref patients, ref mia))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (GdtClient patient in patients)
                    {
                        Console.WriteLine(patient.FirstName + " " + patient.SurName + " " + patient.PatientNumber + " " + patient.BirthDate);
                    }
                }
            }
        }
    }
}
