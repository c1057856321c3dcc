/*
 * Lists the dynamic-context kinds an IContext can carry; None is the default value 0.
 */
using System.Linq.Expressions;

namespace ZALNERO.Atlas.Interface
{
    public enum DynamicContext
    {
        None,
        CurrentPatient,
        CurrentExaminer
    }
}
