/*
 * Tree node that describes a query context: a filter, search text, query object type and ordering.
 * SubContexts holds the child nodes, and INotifyPropertyChanged signals edits to bound views.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZALNERO.Atlas.Interface
{
    public interface IContext : INotifyPropertyChanged
    {
        Guid Id { get; set; }

        string Name { get; set; }

        string Where { get; set; }

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        string SearchText { get; set; }

        Type QueryObjectType { get; set; }

        /// <summary>
        /// Each ordering term is a pair of strings.
        /// </summary>
        IEnumerable<Tuple<string, string>> OrderBy { get; set; }

        ObservableCollection<IContext> SubContexts { get; }

        DynamicContext DynamicContext { get; set; }

    }
}
