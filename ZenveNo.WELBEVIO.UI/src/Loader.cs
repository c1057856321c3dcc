/*
 * Provides a base form that a shell hosts as an MDI child and that holds the current client,
 * examiner, session, session group, clinic, user and instrument ids. Initialize must come first:
 * it stores the shell once, parents the form to it and shows it, and until then Activate and
 * Deactivate do nothing. The Current...Id properties read and write the Id of entity objects
 * created with the form, so derived forms share that state through them. The menu,
 * connection-event and DSN members return null and drop any value set, and every Get...Object
 * accessor throws unless a derived class overrides it.
 */
namespace ZenveNo.WELBEVIO
{
  public class Loader : ZenveNo.UI.GradientForm, ZenveNo.WELBEVIO.Shell.IModule, IMia
  {
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Set only by the first Initialize call with a non-null shell and cleared by Finalizer;
    /// Activate and Deactivate test it to know whether the form is hosted.
    /// </summary>
    protected ZenveNo.WELBEVIO.Shell.IShell oShell;
    protected System.Data.SqlClient.SqlConnection sqlConnection;

    /// <summary>
    /// Each entity object exists from construction, so the Current...Id properties never meet a
    /// null backing object.
    /// </summary>
    protected Client oClient =new Client();
    protected Examiner oExaminer =new Examiner();
    protected Session oSession = new Session();
    protected Clinic oClinic = new Clinic();
    protected User oUser = new User();
    protected Instrument oInstrument = new Instrument();
    protected SessionGroup oSessionGroup = new SessionGroup();
    protected System.Windows.Forms.ToolStrip toolBar;
      
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // Loader
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Name = "Loader";
      this.ResumeLayout(false);
    }

    public Loader()
    {
      InitializeComponent();
    }
    public void Activate()
    {
      if(oShell!=null)
        this.Visible=true;
    }
    public void Deactivate()
    {
      if(oShell!=null)
        this.Visible=false;

    }
    public virtual void Initialize(ZenveNo.WELBEVIO.Shell.IShell shell)
    {
      // A second call is ignored while a shell is held, so binding to another shell needs
      // Finalizer first.
      if(oShell==null)
      {
        oShell =shell;
        if(oShell!=null)
        {
          // The cast below assumes the shell is a Form; a shell of any other type makes it throw
          // InvalidCastException.
          if(this.MdiParent!=oShell)
            this.MdiParent=(System.Windows.Forms.Form)oShell;
          this.Visible=true;
          this.Focus();
        }
      }
      
    }

    /// <summary>
    /// Only drops the shell reference: the form stays parented and visible, later Activate or
    /// Deactivate calls no longer change it, and Initialize can bind a shell again.
    /// </summary>
    public void Finalizer()
    {

      if(oShell!=null)
        oShell=null;
    }
    public string ModuleName
    {
      get{return("MIA");}
    }
    public bool ModuleEnabled
    {
      get{return(true);}
    }

    public virtual int CurrentClientId
    {
      // Reads and writes go straight to the Client's Id; the property is virtual, so a derived
      // form can add loading or saving around it.
      get{return(oClient.Id);}
      set{oClient.Id=value;}
    }    
    public virtual int CurrentExaminerId
    {
      get{return(oExaminer.Id);}
      set{oExaminer.Id=value;}
    }

    public virtual int CurrentSessionId
    {
      get{return(oSession.Id);}
      set{oSession.Id=value;}
    }
    public virtual int CurrentSessionGroupId
    {
      get{return(oSessionGroup.Id);}
      set{oSessionGroup.Id=value;}
    }
    public virtual int CurrentClinicId
    {
      get{return(oClinic.Id);}
      set{oClinic.Id=value;}
    }

    public virtual int CurrentUserId
    {
      get{return(oUser.Id);}
      set{oUser.Id=value;}

    }
    public virtual int CurrentInstrumentId
    {
      get{return(oInstrument.Id);}
      set{oInstrument.Id=value;}
    }

    /// <summary>
    /// Empty in the base form; a derived form overrides it to react when a session ends.
    /// </summary>
    public virtual void SessionFinalized()
    {
    }

    /// <summary>
    /// Returns null and discards any value set, so callers must allow for a missing menu unless a
    /// derived form overrides it; the next two properties behave the same way.
    /// </summary>
    public virtual System.Windows.Forms.MenuStrip MiaMenu
    {
      get { return null; }
      set
      {
        
      }
    }

    public virtual ConnectionChangeEventHandler ConnectionChangeEvent
    {
      get { return null; }
      set
      {
        
      }
    }

    public virtual string DSNstring
    {
      get { return null; }
      set
      {
        
      }
    }

    /// <summary>
    /// Like every Get...Object accessor below, this throws NotImplementedException on read, so a
    /// derived class must override each one it means to expose.
    /// </summary>
    public virtual IClient GetClientObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IClinic GetClinicObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IEncryptionKey GetEncryptionKeyObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IExaminer GetExaminerObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IFile GetFileObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IFirmType GetFirmTypeObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IGroup GetGroupObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IHardware GetHardwareObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IHardwareGroup GetHardwareGroupObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IInstrument GetInstrumentObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual ILog GetLogObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IPermissionItem GetPermissionItemObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IPersonType GetPersonTypeObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual ISchedule GetScheduleObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IScheduleType GetScheduleTypeObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual ISession GetSessionObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual ISessionGroup GetSessionGroupObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual ITest GetTestObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }

    public virtual IUser GetUserObject
    {
      get { throw new System.NotImplementedException("This method or operation is not implemented."); }
    }
  }
}
