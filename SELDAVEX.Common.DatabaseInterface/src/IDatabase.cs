using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// The application database as the modules see it: the current selection, the patient
    /// selector, optional interfaces and a text search.
    /// </summary>
    public interface IDatabase
    {
        IPatient SelectedPatient { get; }
        ISession SelectedSession { get; }
        IExaminer SelectedExaminer { get; }
        IClinic SelectedClinic { get; }

        void ShowPatientSelector();

        /// <summary>
        /// Null when the database does not offer T.
        /// </summary>
        T GetInterface<T>() where T : class;

        /// <summary>
        /// Up to count items matching text, from start, ordered by orderBy; total is the number of
        /// all matches.
        /// </summary>
        IEnumerable<T> Find<T>(string text, int start, int count, out int total, Expression<Func<T, object>> orderBy) where T : class;

        void Disconnect();
    }
}
