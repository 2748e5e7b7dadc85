// Something a match-three goal can count.
public interface IGoalObject
{
    GoalType goalType { get; set; }
}
