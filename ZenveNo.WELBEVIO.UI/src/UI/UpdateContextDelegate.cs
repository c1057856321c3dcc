/*
 * Declares an argument-free void callback, so handlers get no data from the call itself.
 */
namespace ZenveNo.WELBEVIO.UI {

  public delegate void UpdateContextDelegate();

}
