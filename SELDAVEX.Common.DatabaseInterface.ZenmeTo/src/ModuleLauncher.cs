/*
 * Starts one of several external instrument programs for the selected patient. Launch maps a
 * Module value to a ProcessTemplate subclass and builds it from that module's folder and
 * instrument settings and a fixed module identifier. It then sets the exit callback and readonly
 * flag and calls Start, which writes the transfer files and runs the program.
 * EnsurePatientSelected runs before any template is built, because the ProcessTemplate constructor
 * throws when SelectedPatient is null. Every template created here shares the one database passed
 * in.
 */
using System;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Properties;

// ReSharper disable once CheckNamespace

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <inheritdoc />
    public class ModuleLauncher : IModuleLauncher
    {
        /// <summary>
        /// Handed to each template, whose constructor copies the selected session, patient,
        /// examiner and clinic from it, so the selection must be in place before the template is
        /// built.
        /// </summary>
        private readonly IDatabase database;

        /// <summary>
        /// Class for external launching of ZenmeTo modules
        /// </summary>
        /// <param name="database">The database context</param>
        public ModuleLauncher(IDatabase database)
        {
            this.database = database;
        }

        /// <summary>
        /// Launch the process by module guid and close the database connection
        /// </summary>
        /// <param name="module">Enum with ZenmeTo modules types</param>
        /// <param name="readonly">Boolean true for configuration mode</param>
        /// <param name="onExitAction">Action to perform after nodule exit</param>
        public void Launch(Module module, Action onExitAction, bool @readonly = false)
        {
            // Module values without a case fall through, so nothing is started and onExitAction is
            // not invoked. A launch stopped for lack of a patient also returns without invoking
            // onExitAction. A missing or unstartable program invokes it through the template's
            // Deactivate.
            switch (module)
            {
                case Module.ABRIS:
                    if (!EnsurePatientSelected())
                        return;
                    // onExitAction runs from the process Exited event after results are saved, or
                    // at once from Start when the program is missing or cannot be started.
                    var abrisProcessTemplate = new AbrisProcessTemplate(database, Settings.Default.AbrisFolderPath,
                        Settings.Default.AbrisInstrumentName,
                        Modules.Abris.ToGuid(),
                        Settings.Default.EditFileName)
                    {
                        Exited = onExitAction,
                        IsReadonly = @readonly
                    };
                    abrisProcessTemplate.Start();
                    break;

                case Module.ASSR:
                    if (!EnsurePatientSelected())
                        return;
                    var assrProcessTemplate =
                        new AssrProcessTemplate(database, Settings.Default.AssrFolderPath,
                            Settings.Default.AssrInstrumentName,
                            Modules.Assr.ToGuid(),
                            Settings.Default.EditFileName)
                        {
                            Exited = onExitAction,
                            IsReadonly = @readonly
                        };
                    assrProcessTemplate.Start();
                    break;
                case Module.DPOAE:
                    if (!EnsurePatientSelected())
                        return;

                    var dpProcessTemplate = new DpOaeProcessTemplate(database, Settings.Default.DpFolderPath,
                        Settings.Default.DpInstrument,
                        Modules.Dpoae.ToGuid(),
                        Settings.Default.EditFileName)
                    {
                        Exited = onExitAction,
                        IsReadonly = @readonly
                    };
                    dpProcessTemplate.Start();
                    break;
                case Module.EP:
                    if (!EnsurePatientSelected())
                        return;
                    var epProcessTemplate = new EpProcessTemplate(database, Settings.Default.EpFolderPath,
                        Settings.Default.EpInstrument,
                        Modules.Ep.ToGuid(),
                        Settings.Default.EditFileName)
                    {
                        Exited = onExitAction,
                        IsReadonly = @readonly
                    };
                    epProcessTemplate.Start();
                    break;
                case Module.TEOAE:
                    if (!EnsurePatientSelected())
                        return;
                    // TEOAE takes its edit file name from the separate TeoaeEditFileName setting,
                    // while the other modules that pass one use EditFileName.
                    var teOaeProcessTemplate = new TeOaeProcessTemplate(database, Settings.Default.TeFolderPath,
                        Settings.Default.TeInstrument,
                        Modules.Teoae.ToGuid(),
                        Settings.Default.TeoaeEditFileName)
                    {
                        Exited = onExitAction,
                        IsReadonly = @readonly
                    };
                    teOaeProcessTemplate.Start();
                    break;
                case Module.VNG:
                    if (!EnsurePatientSelected())
                        return;

                    // The VNG template is given the VngMfc identifier, not Vng. Like the EyeSeeCam
                    // and SVV templates, it is built without an edit file name argument.
                    var vngProcessTemplate =
                        new VngProcessTemplate(database, Settings.Default.VngFolderPath,
                            Settings.Default.VngInstrumentName,
                            Modules.VngMfc.ToGuid())
                        {
                            Exited = onExitAction,
                            IsReadonly = @readonly
                        };
                    vngProcessTemplate.Start();
                    break;
                case Module.EYESEECAM:
                    if (!EnsurePatientSelected())
                        return;
                    // EyeSeeCam is launched under the Vhit module identifier.
                    var escProcessTemplate = new EscProcessTemplate(database, Settings.Default.EyeSeeCamFolderPath, Settings.Default.EyeSeeCamInstrumentName,
                        Modules.Vhit.ToGuid())
                    {
                        Exited = onExitAction,
                        IsReadonly = @readonly
                    };
                    escProcessTemplate.Start();
                    break;
                case Module.SVV:
                    if (!EnsurePatientSelected())
                        return;
                    // SVV maps to the Csvv folder, instrument name and identifier.
                    var csvvProcessTemplate = new CsvvProcessTemplate(database, Settings.Default.CsvvFolderPath,
                        Settings.Default.CsvvInstrumentName,
                        Modules.Csvv.ToGuid())
                    {
                        Exited = onExitAction,
                        IsReadonly = @readonly
                    };
                    csvvProcessTemplate.Start();
                    break;
            }
        }

        /// <summary>
        /// Returns true when a patient is selected, either already or after the selector is shown
        /// once. Otherwise it returns false, and Launch stops without building a template.
        /// </summary>
        private bool EnsurePatientSelected()
        {
            if (database.SelectedPatient == null)
            {
                database.ShowPatientSelector();
                // Re-read after the selector so that only a patient actually selected there
                // counts.
                if (database.SelectedPatient == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Module identifiers as GUID strings, converted with ToGuid when a template is built. The
        /// base ProcessTemplate readers store this value as the ModuleId of sessions saved from
        /// that program.
        /// </summary>
        private static class Modules
        {
            public const string Abris = "D55BBDBB-6B53-4191-B23C-905AE1639DF4";
            public const string Assr = "A3A84E8B-F8BD-47A8-BD7F-88448D32E763";
            public const string Dpoae = "9CBCA006-07FF-42C3-8DCA-CBA639D33DCE";
            public const string Teoae = "0DF98D5C-6AB7-4EF5-A068-F22F59D33E46";
            public const string Ep = "4ED24978-5638-4A38-B3E9-74A1301AA9B2";
            public const string Vng = "EA4B5EDA-ADB5-4404-BB23-7FC7B86B47C4";
            public const string VngMfc = "53EF9DAF-251B-4289-BC4F-D50C5AA62C16";
            public const string Vf = "A039385B-D5D2-4A31-AED9-3BF764217682";
            public const string Vo = "3140A0C3-6F55-4976-86DC-AB2D9648DFC7";
            public const string Vhit = "0E724330-AD17-424F-93D9-7C95BF47C579";
            public const string EtyOae = "75F75E1B-DF59-4B69-A857-B9708E9AFC90";
            public const string Csvv = "3B862543-3ABC-4C0C-AE7C-5510DBE2CBFE";
        }
    }
}
