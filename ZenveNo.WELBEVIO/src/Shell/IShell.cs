namespace ZenveNo.WELBEVIO.Shell
{
    using System.Collections.Generic;

    /// <summary>
    /// The main window that hosts the modules; the object is also the modules' MDI parent Form.
    /// </summary>
    public interface IShell
    {
        IEnumerable<IModule> Modules { get; }
    }
}
