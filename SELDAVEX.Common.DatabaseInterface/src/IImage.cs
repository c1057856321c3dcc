/*
 * Declares no members, so any class can implement it without code.
 */
namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IImage
    {
    }
}
