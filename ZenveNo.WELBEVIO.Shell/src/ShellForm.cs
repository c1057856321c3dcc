using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.Shell
{
    /// <summary>
    /// The main window: hosts the MIA and every module found beside the program as MDI children,
    /// with a menu entry per enabled module and one for the setup dialog.
    /// </summary>
    public class ShellForm : Form, IShell
    {
        private List<IModule> modules = new List<IModule>();
        private Mia mia;
        private MenuStrip menuStrip;

        public ShellForm(Mia theMia)
        {
            this.mia = theMia;
            this.Text = Application.ProductName;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.IsMdiContainer = true;
            this.menuStrip = new MenuStrip();
            this.MainMenuStrip = this.menuStrip;
            this.Controls.Add(this.menuStrip);

            // The MIA comes first: the modules look for it among the shell's modules.
            this.modules.Add(this.mia);
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(file).GetTypes())
                {
                    if (type.IsDefined(typeof(ModuleTypeAttribute), false))
                    {
                        this.modules.Add((IModule)Activator.CreateInstance(type));
                    }
                }
            }

            ToolStripMenuItem moduleMenu = new ToolStripMenuItem("Modules");
            foreach (IModule module in this.modules)
            {
                if (module.ModuleEnabled)
                {
                    IModule theModule = module;
                    moduleMenu.DropDownItems.Add(ShellForm.MenuText(module), null, delegate
                    {
                        this.mia.ChooseInstrument(theModule.ModuleName);
                        theModule.Activate();
                    });
                }
            }
            // The measuring modules work on the current client: they are offered once one is chosen.
            moduleMenu.DropDownOpening += delegate
            {
                for (int i = 1; i < moduleMenu.DropDownItems.Count; i++)
                {
                    moduleMenu.DropDownItems[i].Enabled = this.mia.CurrentClientId != 0;
                }
            };
            this.menuStrip.Items.Add(moduleMenu);
            this.menuStrip.Items.Add("Setup", null, new EventHandler(this.Setup_Click));

            if (Convert.ToString(Application.CommonAppDataRegistry.GetValue("Maximized")) == "1")
            {
                this.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// The modules are given the shell once its window exists, so the MIA shows inside it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (IModule module in this.modules)
            {
                module.Initialize(this);
            }
        }

        public IEnumerable<IModule> Modules
        {
            get { return this.modules; }
        }

        /// <summary>
        /// The product a module's ModuleType names (several modules share a ModuleName), else its name.
        /// </summary>
        private static string MenuText(IModule module)
        {
            object[] attributes = module.GetType().GetCustomAttributes(typeof(ModuleTypeAttribute), false);
            return attributes.Length == 1 ? ((ModuleTypeAttribute)attributes[0]).Product : module.ModuleName;
        }

        private void Setup_Click(object sender, EventArgs e)
        {
            SetupForm setup = new SetupForm(this, this.mia, SetupOptions.Default);
            setup.ShowDialog(this);

            // After a restore the data on view is that of before.
            if (setup.RestoreDone)
            {
                this.mia.LoadClients();
            }
        }
    }
}
