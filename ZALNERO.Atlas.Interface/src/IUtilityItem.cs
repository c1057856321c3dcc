/*
 * Utility panel item with an id, name, image and view. ShowInCategories and HideInCategories list
 * category ids, and INotifyPropertyChanged reports property changes to bindings.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace ZALNERO.Atlas.Interface
{
    public interface IUtilityItem : INotifyPropertyChanged
    {
        Guid Id { get; set; }

        string Name { get; set; }

        DrawingBrush Image { get; set; }

        UserControl View { get; set; }

        IList<Guid> HideInCategories { get; set; }

        IList<Guid> ShowInCategories { get; set; }

        bool IsVisible { get; set; }

        bool IsExpanded { get; set; }

    }
}
