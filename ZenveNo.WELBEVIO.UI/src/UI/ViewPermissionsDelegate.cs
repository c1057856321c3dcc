/*
 * Declares a void callback with sender and EventArgs parameters, the same shape as EventHandler.
 */
using System;

namespace ZenveNo.WELBEVIO.UI {

  public delegate void ViewPermissionsDelegate(object sender, EventArgs e);

}
