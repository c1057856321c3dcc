namespace ZenveNo.WELBEVIO.Shell
{
    using System;

    /// <summary>
    /// Describes a module class; the setup dialog lists Product, Version and Manufacturer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleTypeAttribute : Attribute
    {
        public string Product { get; set; }
        public string Manufacturer { get; set; }
        public string FrameworkVersion { get; set; }
        public string Version { get; set; }
        public int Priority { get; set; }
    }
}
