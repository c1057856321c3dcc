// Namespaces the callers import but take nothing from; a namespace needs a type to exist.

namespace CommonDb
{
    internal static class NamespaceDoc
    {
    }
}

namespace SELDAVEX.Common.Utils.Net
{
    internal static class NamespaceDoc
    {
    }
}

namespace SELDAVEX.Common.Utils.File
{
    internal static class NamespaceDoc
    {
    }
}
