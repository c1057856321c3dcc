/*
 * Menu entry with a guid string, text, icon brush, tooltip, description, enabled and active flags,
 * and an ICommand for its action.
 */
using System;
using System.Windows.Media;
using System.Windows.Input;

namespace ZALNERO.Atlas.Interface
{
    public interface IMapScrollItem
    {
        string Guid { get; set; }

        bool IsEnabled { get; set; }

        string Text { get; set; }

        Brush Icon { get; set; }

        string ToolTip { get; set; }

        string Description { get; set; }

        bool IsActive { get; set; }

        ICommand Command { get; set; }
    }

}
