using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Walks the controls of a form or control and answers Mono's file dialogs. Linked into the test
/// projects that drive forms.
/// </summary>
public static class FormControls
{
    public static IEnumerable<Control> All(Control root)
    {
        foreach (Control child in root.Controls)
        {
            yield return child;
            foreach (Control grandChild in All(child))
            {
                yield return grandChild;
            }
        }
    }

    // Types the path into an open or save file dialog and accepts it.
    public static void PickFile(Form dialog, string path)
    {
        dialog.ActiveControl.Text = path;
        All(dialog).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
    }
}
