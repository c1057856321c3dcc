/*
 * Marks a class with add-in metadata. Because AllowMultiple is true, one class may carry several
 * of these attributes. Because Inherited is false, subclasses do not receive them.
 */
using System;

namespace ZALNERO.Atlas.Interface
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class AddinTypeAttribute : Attribute
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public string Version { get; set; }
        public string AssemblyName { get; set; }
        public string AssemblyPath { get; set; }
        public string AddinType { get; set; }

        public AddinTypeAttribute()
        {
            // Each use of the parameterless constructor gets a fresh random GUID string and
            // priority 100. The four-argument constructor runs this first and then overwrites all
            // four values. AssemblyName, AssemblyPath and AddinType stay null unless set.
            this.Guid = System.Guid.NewGuid().ToString();
            this.Name = String.Empty;
            this.Priority = 100;
            this.Version = String.Empty;
        }

        public AddinTypeAttribute(string guid, string name, int priority, string version) 
            : this()
        {
            this.Guid = guid;
            this.Name = name;
            this.Priority = priority;
            this.Version = version;
        }

    }

}
