// Stand-in for TinyCore: the game only imports its namespaces and uses nothing in them.
namespace TinyCore.UnityEditor { }
namespace TinyCore.Unity.Tween { }
namespace TinyCore.Unity.Easing { }
