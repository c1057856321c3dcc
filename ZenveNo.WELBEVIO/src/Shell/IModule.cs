namespace ZenveNo.WELBEVIO.Shell
{
    /// <summary>
    /// A module the shell loads: Initialize attaches it to the shell, Finalizer detaches it, and
    /// Activate/Deactivate show and hide it.
    /// </summary>
    public interface IModule
    {
        string ModuleName { get; }
        bool ModuleEnabled { get; }
        void Activate();
        void Deactivate();
        void Initialize(IShell shell);
        void Finalizer();
    }
}
