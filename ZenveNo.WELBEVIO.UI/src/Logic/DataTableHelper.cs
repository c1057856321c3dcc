using System.Data;

namespace ZenveNo.WELBEVIO.Logic
{
    /// <summary>
    /// Joins DataTables in memory, where the rows come from different sources (e.g. database rows
    /// and the loaded modules).
    /// </summary>
    public class DataTableHelper
    {
        /// <summary>
        /// Inner join: one row for each pair whose firstColumn and secondColumn values are equal,
        /// holding the first table's columns, then those of the second whose names are not taken.
        /// </summary>
        public DataTable Join(DataTable first, DataTable second, string firstColumn, string secondColumn)
        {
            DataTable joined = new DataTable(first.TableName);

            foreach (DataColumn column in first.Columns)
            {
                joined.Columns.Add(column.ColumnName, column.DataType);
            }

            foreach (DataColumn column in second.Columns)
            {
                if (!joined.Columns.Contains(column.ColumnName))
                {
                    joined.Columns.Add(column.ColumnName, column.DataType);
                }
            }

            foreach (DataRow left in first.Rows)
            {
                foreach (DataRow right in second.Rows)
                {
                    if (left[firstColumn].Equals(right[secondColumn]))
                    {
                        DataRow row = joined.NewRow();

                        foreach (DataColumn column in first.Columns)
                        {
                            row[column.ColumnName] = left[column];
                        }

                        foreach (DataColumn column in second.Columns)
                        {
                            if (!first.Columns.Contains(column.ColumnName))
                            {
                                row[column.ColumnName] = right[column];
                            }
                        }

                        joined.Rows.Add(row);
                    }
                }
            }

            return joined;
        }
    }
}
