using System;

namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Raised by the picture's browse button.
  /// </summary>
  public delegate void ClientPictureBrowseDelegate(object sender, EventArgs e);
}
