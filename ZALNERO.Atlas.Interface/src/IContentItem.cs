/*
 * Titled content whose view can be read but not replaced.
 */
using System.Windows.Controls;

namespace ZALNERO.Atlas.Interface
{
    public interface IContentItem
    {
        string Title { get; set; }

        UserControl View { get; }
    }
}
