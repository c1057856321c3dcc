/*
 * Named values of differing types, read and written through a string-keyed indexer, with each
 * value's type queryable.
 */
using System;
using System.Collections.Generic;

namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IPropertyCollection
    {
        IEnumerable<string> PropertyNames { get; }
        object this[string propertyName] { get; set; }
        bool PropertyExists(string propertyName);
        Type GetPropertyType(string propertyName);
    }
}
