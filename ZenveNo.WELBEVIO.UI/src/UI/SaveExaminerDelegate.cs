/*
 * Declares a parameterless void callback; invoking it passes nothing to its handlers.
 */
namespace ZenveNo.WELBEVIO.UI {
  public delegate void SaveExaminerDelegate();
}
