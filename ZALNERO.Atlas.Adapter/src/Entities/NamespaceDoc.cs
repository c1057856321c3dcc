// A namespace the callers import but take nothing from; a namespace needs a type to exist.

namespace ZALNERO.Atlas.Adapter.Entities
{
    internal static class NamespaceDoc
    {
    }
}
