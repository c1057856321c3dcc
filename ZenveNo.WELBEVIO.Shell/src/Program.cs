using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.Shell
{
    static class Program
    {
        /// <summary>
        /// Opens the database the registry value DSN names (asking for it on the setup dialog's
        /// database tab when it is missing or does not connect), then shows the shell with the MIA.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // The setup dialog keeps the shell's own settings (ErrorLog, Maximized) in this subkey.
            Application.CommonAppDataRegistry.CreateSubKey("Shell");

            SqlConnection connection = Program.OpenDatabase();
            if (connection == null)
            {
                new SetupForm(null, null, SetupOptions.DatabaseTabOnly).ShowDialog();
                connection = Program.OpenDatabase();
                if (connection == null)
                {
                    return;
                }
            }

            Application.Run(new ShellForm(new Mia(connection)));
        }

        /// <summary>
        /// The open connection to the DSN of the registry, or null.
        /// </summary>
        private static SqlConnection OpenDatabase()
        {
            try
            {
                SqlConnection connection = new SqlConnection(Application.CommonAppDataRegistry.GetValue("DSN").ToString());
                connection.Open();
                return connection;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
