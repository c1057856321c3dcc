/*
 * Declares a void callback that hands a single string argument to each handler.
 */
namespace ZenveNo.WELBEVIO.UI {
  public delegate void SessionTagChangedDelegate(string tag);
}
