/*
 * Uses ProcessTemplate unchanged: it passes every constructor argument to the base and overrides
 * no step.
 */
using System;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class AssrProcessTemplate : ProcessTemplate
    {
        public AssrProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, Guid moduleGuid, string editFileName)
            : base(database, dataDirectory, instrumentName, moduleGuid, editFileName)
        {
        }

    }
}
