using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Raised when an item of the required or shown field lists is checked or unchecked.
  /// </summary>
  public delegate void CheckChangeDelegate(object sender, ItemCheckEventArgs e);
}
