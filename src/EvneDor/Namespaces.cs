// Namespaces the game imports without using anything from them: "FuzzNet" (an older name of this
// library, imported by the static data caches), EvneDor.Core, EvneDor.Clock and
// EvneDor.Fenmevo.PurchaseResponses. Declaring them lets those imports resolve.
namespace FuzzNet
{
}

namespace EvneDor.Core
{
}

namespace EvneDor.Clock
{
}

namespace EvneDor.Fenmevo.PurchaseResponses
{
}
