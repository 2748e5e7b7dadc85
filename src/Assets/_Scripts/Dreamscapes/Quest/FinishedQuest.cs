/*
 * Turns a Quest into a flat record of a finished quest. Area, Day and QuestNumber are parsed from
 * the quest id; for example, "A2-D5-3" gives 2, 5 and 3. Step comes from the part of the group id
 * before '/'. Goal holds the GoalType's string value rather than the enum. IsGoalDecoration and
 * IsWaitingTime are fixed when the record is built and are not updated if Goal or WaitingTime
 * change later.
 */
using CodeBureau;

namespace Dreamscapes.Quest
{
    public class FinishedQuest
    {
        public FinishedQuest()
        {
        }

        public FinishedQuest(Quest quest)
        {

            Id = quest.questId;
            // The id needs at least three dash-separated parts with numeric values once "A" and
            // "D" are removed; otherwise indexing or int.Parse throws.
            string[] strings = Id.Split('-');
            Area     = int.Parse(strings[0].Replace("A", string.Empty));
            Day      = int.Parse(strings[1].Replace("D", string.Empty));
            QuestNumber = int.Parse(strings[2]);
            Goal        = StringEnum.GetStringValue(quest.Goal);

            EnvironmentId  = quest.EnvironmentId;
            StarDust      = quest.Cost;
            WaitingTime    = quest.WaitingTime;
            // For a group id of "3/5", the step is 3.
            Step           = GetStep(quest.groupId);
            CoinUsed       = 0;
            // Compares string values, so "Decorate" matches the Decorate enum member's StringValue
            // exactly.
            IsGoalDecoration = Goal.Equals(StringEnum.GetStringValue(Quest.GoalType.Decorate));
            IsWaitingTime    = WaitingTime > 0;
            Quest            = quest;
        }
        public string Id { get; set; }
        public int Area { get; set; }
        public int Day { get; set; }
        public int QuestNumber { get; set; }
        public string Goal { get; set; }
        public int Decoration { get; set; }
        public string EnvironmentId { get; set; }
        public int StarDust { get; set; }
        public int WaitingTime { get; set; }
        public int Step { get; set; }
        public int CoinUsed { get; set; }
        public Quest Quest { get; set; }
        public bool IsGoalDecoration { get; set; }
        public bool IsWaitingTime { get; set; }

        public string QuestName {
            get { return Id; }
        }

        /// <summary>
        /// Returns 0 when raw is null or empty, or when the text before the first '/' is not an
        /// integer.
        /// </summary>
        private int GetStep(string raw) {

            int step = 0;

            if (!string.IsNullOrEmpty(raw))
            {
                string[] split = raw.Split(new char[] { '/' }, 2);
                int.TryParse(split[0], out step);
            }

            return step;
        }
    }
}
