using System;

namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Raised by the picture's delete button.
  /// </summary>
  public delegate void ClientPictureDeleteDelegate(object sender, EventArgs e);
}
