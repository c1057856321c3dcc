/*
 * Declares a void callback taking sender and EventArgs, so ordinary event-handler methods can be
 * assigned to it.
 */
using System;

namespace ZenveNo.WELBEVIO.UI {
  public delegate void SelectedIndexForInstrumentsChangeDelegate(object sender, EventArgs e);
}
