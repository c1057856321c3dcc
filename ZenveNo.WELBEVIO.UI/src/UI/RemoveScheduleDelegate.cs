/*
 * Declares a void callback type that takes no arguments, so handlers receive no data.
 */
namespace ZenveNo.WELBEVIO.UI {
  public delegate void RemoveScheduleDelegate();
}
