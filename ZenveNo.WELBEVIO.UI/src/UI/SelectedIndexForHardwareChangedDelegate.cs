/*
 * Declares a void callback with sender and EventArgs, matching the usual event-handler method
 * signature.
 */
using System;

namespace ZenveNo.WELBEVIO.UI {
  public delegate void SelectedIndexForHardwareChangedDelegate(object sender, EventArgs e);
}
