/*
 * Lists launchable modules and declares a launcher taking a module, an exit callback and a
 * read-only flag defaulting to false.
 */
using System;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    public enum Module
    {
        ABRIS,
        ASSR,
        DPOAE,
        EP,
        TEOAE,
        VNG,
        EYESEECAM,
        SVV
    }

    public interface IModuleLauncher
    {
        void Launch(Module module, Action onExitAction, bool @readonly = false);
    }
}
