// Stand-ins for two plug-in namespaces the scripts import but never use (SimpleJson, ProtocolLib),
// not rebuilt. An empty namespace does not exist for the compiler, so each holds one placeholder.
namespace SimpleJson
{
    internal static class Namespace {}
}

namespace ProtocolLib
{
    internal static class Namespace {}
}
