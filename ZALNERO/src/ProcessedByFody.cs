/// <summary>
/// Marker class holding the Fody and Costura version strings as constants.
/// </summary>
internal class ProcessedByFody
{
    internal const string FodyVersion = "2.1.2";
    internal const string Costura = "1.6.2.0";
}
