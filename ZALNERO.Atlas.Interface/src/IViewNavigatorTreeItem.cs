/*
 * Node in a navigation tree. Parent and SubItems link the nodes, and each node holds observable
 * content items plus flags for selection, expansion, enablement and whether a connection or user
 * is required.
 */
using System;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace ZALNERO.Atlas.Interface
{
    public interface IViewNavigatorTreeItem
    {
        Guid Id { get; set; }

        string Name { get; set; }

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        bool IsEnabled { get; set; }

        bool IsConnectionRequired { get; set; }

        bool IsUserRequired { get; set; }

        DrawingBrush Icon { get; set; }  

        ObservableCollection<IContentItem> ContentItems { get; set; }

        /// <summary>
        /// Parent has only a getter, so the implementation sets it, not the callers.
        /// </summary>
        IViewNavigatorTreeItem Parent { get; }

        ObservableCollection<IViewNavigatorTreeItem> SubItems { get; }

    }
}
