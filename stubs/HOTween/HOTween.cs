// Stand-in for HOTween (Holoville.HOTween): the game only imports the namespace and uses nothing in it.
namespace Holoville.HOTween { }
