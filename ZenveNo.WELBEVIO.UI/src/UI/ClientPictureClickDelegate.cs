using System;

namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Raised when the client picture itself is clicked.
  /// </summary>
  public delegate void ClientPictureClickDelegate(object sender, EventArgs e);
}
