// Namespaces that only using directives name; they hold no types.
namespace ZenveNo.Interfaces
{
}

namespace Mint
{
}
