namespace ZenveNo.WELBEVIO.UI {
  /// <summary>
  /// Takes no arguments, so handlers read the day to schedule from the calendar themselves.
  /// </summary>
  public delegate void AddScheduleDelegate();
}
