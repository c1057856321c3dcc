/*
 * Navigation category with an id, name, image and view. ParentCategory links categories into a
 * tree, and ContextId ties a category to a context.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZALNERO.Atlas.Interface
{
    public interface ICategory
    {
        Guid Id { get; set; }

        string Name { get; set; }

        DrawingBrush Image { get; set; }

        Guid ContextId { get; set; }

        UserControl View { get; set; }

        Type TypeOfView { get; set; }

        ICategory ParentCategory { get; set; }
    }
}
