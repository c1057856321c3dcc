/*
 * Declares a void callback with the standard sender-and-EventArgs shape, so any
 * EventHandler-compatible method fits it.
 */
using System;

namespace ZenveNo.WELBEVIO.UI {
  public delegate void SelectedIndexChangeDelegate(object sender, EventArgs e);
}
