/*
 * Facial expressions an actor can show, with None as the default.
 */
namespace Fentaza.Dreamscapes
{
    public enum ActorExpression
    {
        None,
        Annoyed,
        Concerned,
        Happy,
        Hyped,
        Idle,
        Sad,
        Shocked,
        Thinking
    }
}
