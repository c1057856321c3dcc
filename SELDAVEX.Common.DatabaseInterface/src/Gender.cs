/*
 * Patient gender values; Unknown comes first, so default(Gender) is Unknown.
 */
namespace SELDAVEX.Common.DatabaseInterface
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
