// Stand-in for HOTween (Holoville.HOTween): the game only imports the namespace and calls nothing in it.
namespace Holoville.HOTween
{
    public static class HOTween
    {
        public static void Init() { }
    }
}
