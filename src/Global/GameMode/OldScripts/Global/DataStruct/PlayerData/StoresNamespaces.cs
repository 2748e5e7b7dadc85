// Namespaces of the store configuration that PlayerAnalyticsData imports; nothing in this project is declared in them.
namespace Stores
{
}

namespace Stores.Config
{
}
