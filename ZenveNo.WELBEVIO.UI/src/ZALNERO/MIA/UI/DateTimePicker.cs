namespace ZALNERO.MIA.UI
{
    /// <summary>
    /// The date picker of the client forms; it draws and behaves as the Windows Forms one.
    /// </summary>
    public class DateTimePicker : System.Windows.Forms.DateTimePicker
    {
    }
}
