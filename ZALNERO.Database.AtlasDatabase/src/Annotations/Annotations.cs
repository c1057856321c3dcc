using System;

namespace ZALNERO.Database.AtlasDatabase.Annotations
{
    /// <summary>
    /// Marks the method that raises PropertyChanged for the property name it is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
