// Stand-in for FullSerializer: the game only imports the namespace and uses nothing in it.
namespace FullSerializer { }
