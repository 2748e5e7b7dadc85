// Constants of the home scene: the ids of its characters (quests list active NPCs by these names).
namespace Fentaza.Dreamscapes.Environment
{
    public static class GameConstants
    {
        public enum NpcId
        {
            Amelia
        }
    }
}
