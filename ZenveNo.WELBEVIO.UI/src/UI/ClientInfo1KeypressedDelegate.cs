using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Raised with the ClientInfo1 control as sender when a key is pressed in any of its fields.
  /// </summary>
  public delegate void ClientInfo1KeypressedDelegate(object sender, KeyPressEventArgs e);
}
