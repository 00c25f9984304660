// Stand-in for SimpleJSON and MEC (MovementEffects): the scripts import these namespaces but use nothing from them.
// A namespace reaches another assembly only through a type in it, hence one internal marker type in each.
namespace SimpleJSON { internal static class Namespace { } }

namespace MovementEffects { internal static class Namespace { } }
