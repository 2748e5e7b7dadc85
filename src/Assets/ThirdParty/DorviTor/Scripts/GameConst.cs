// Game-wide constants, imported with "using static GameConst" by the offer views.
public static class GameConst
{
}
