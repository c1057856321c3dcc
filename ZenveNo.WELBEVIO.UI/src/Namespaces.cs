// Namespaces that only using directives name; they hold no types.
namespace MIA.Vendors
{
}

namespace Mint.Modular.ModuleBase
{
}
