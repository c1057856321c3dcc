using System;

namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Raised by the Add button of Instruments; sender is the clicked button.
  /// </summary>
  public delegate void CreateInstrumentDelegate(object sender, EventArgs e);
}
