/*
 * Exposes observable collections of categories and of context types paired with context instances,
 * split into a patient-root set and a session-root set.
 */
using System;
using System.Collections.ObjectModel;

namespace ZALNERO.Atlas.Interface
{
    public interface ICategoryModel
    {
        ObservableCollection<ICategory> Categories { get; }

        ObservableCollection<Tuple<Type, IContext>> ContextsPatientRoot { get; }

        ObservableCollection<Tuple<Type, IContext>> ContextsSessionRoot { get; }
    }
}
