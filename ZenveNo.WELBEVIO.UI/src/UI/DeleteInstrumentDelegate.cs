using System;

namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Raised by the Remove button of Instruments; the host removes the selected instrument.
  /// </summary>
  public delegate void DeleteInstrumentDelegate(object sender, EventArgs e);
}
