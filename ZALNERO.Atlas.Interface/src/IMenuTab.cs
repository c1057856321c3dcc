/*
 * Menu tab that holds an observable list of IMapScrollItem entries. AddMenuItem and InsertAt add
 * entries; InsertAt places the item at a given index.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace ZALNERO.Atlas.Interface
{
    public interface IMenuTab
    {
        Guid Guid { get; set; }

        string Header { get; set; }

        Brush Icon { get; set; }

        ObservableCollection<IMapScrollItem> MenuItems { get; set; }

        void AddMenuItem(IMapScrollItem item);

        void InsertAt(int index, IMapScrollItem item);
    }
}
