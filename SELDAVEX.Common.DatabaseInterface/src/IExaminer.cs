/*
 * A read-only examiner record, returned by IDatabase.SelectedExaminer.
 */
namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IExaminer
    {
        int Id { get; }
        string Name { get; }
        string Initials { get; }
    }
}
