// Data of a match-three bonus live event (the win-streak widget family refers to it by alias; no member is read).
namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    public class MatchThreeBonusEventData
    {
    }
}
