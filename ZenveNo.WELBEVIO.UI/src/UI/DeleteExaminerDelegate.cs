namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Carries no data; the handler deletes the examiner selected in its own list.
  /// </summary>
  public delegate void DeleteExaminerDelegate();
}
