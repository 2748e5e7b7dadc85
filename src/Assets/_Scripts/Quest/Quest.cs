/*
 * Holds one quest's data. Newtonsoft.Json fills it through the JsonProperty names, or the
 * constructor builds it directly. Progress is packed into groupId as "current/total".
 * CurrentProgress and TotalProgress each split that string and parse one side, and IsFinalProgress
 * compares the two. The goal arrives as text and is mapped to GoalType through the CodeBureau
 * StringValue attributes. FinishedQuest later turns it back into that text.
 */
using Newtonsoft.Json;

namespace Dreamscapes.Quest
{
    public class Quest
    {
        public Quest(string questID, string groupID, string[] require, int area, int day, int cost, int minutes, string goal, bool isAreaRestored, string decorateEditIcon, string questIcon, string environmentId, string landmarkId, string[] environmentValues, string details, string[] activeNpcs) {
            questId = questID;
            // DialogueId always starts equal to the quest id.
            this.DialogueId = questID;
            this.groupId = groupID;
            this.Prerequisite = require;
            this.Area = area;
            this.Day = day;
            this.Cost = cost;
            this.WaitingTime = minutes;

            // With a null or empty goal string, Goal keeps the default GoalType.None.
            if (!string.IsNullOrEmpty(goal))
            {
                // StringEnum.Parse picks the GoalType member whose StringValue matches the text,
                // so "End Day" becomes EndDay.
                this.Goal = (GoalType)CodeBureau.StringEnum.Parse(typeof(GoalType), goal);
            }

            this.IsAreaRestored = isAreaRestored;
            this.DecorateEditIcon = decorateEditIcon;
            this.QuestIcon = questIcon;
            this.EnvironmentId = environmentId;
            this.EnvironmentValues = environmentValues;
            this.Details = details;
            this.ActiveNpcs = activeNpcs;
            this.LandmarkId = landmarkId;
        }

        [JsonProperty("questID")]
        public string questId { get; private set; }
        [JsonProperty("groupID")]
        public string groupId { get; private set; }
        [JsonProperty("require")]
        public string[] Prerequisite { get; private set; }
        [JsonProperty("area")]
        public int Area { get; private set; }
        [JsonProperty("day")]
        public int Day { get; private set; }
        [JsonProperty("cost")]
        public int Cost { get; private set; }
        [JsonProperty("minutes")]
        public int WaitingTime { get; private set; }
        [JsonProperty("isAreaRestored")]
        public bool IsAreaRestored { get; private set; }
        [JsonProperty("decorateEditIcon")]
        public string DecorateEditIcon { get; private set; }
        [JsonProperty("questIcon")]
        public string QuestIcon { get; private set; }
        [JsonProperty("environmentID")]
        public string EnvironmentId { get; private set; }
        [JsonProperty("landmarkID")]
        public string LandmarkId { get; private set; }
        [JsonProperty("environmentValues")]
        public string[] EnvironmentValues { get; private set; }
        [JsonProperty("details")]
        public string Details { get; set; }
        [JsonProperty("activeNPC")]
        public string[] ActiveNpcs { get; private set; }
        [JsonProperty("weight")]
        public float Weight { get; set; }

        public string DialogueId
        {
            get; private set;
        }

        public GoalType Goal {
            get { return goal; }
            private set { goal = value; }
        }

        /// <summary>
        /// Both progress properties return 0 when this is false.
        /// </summary>
        public bool HasGroup
        {
            get { return !string.IsNullOrEmpty(groupId);}
        }

        public int CurrentProgress
        {
            get
            {
                if (HasGroup)
                {
                    // The split is limited to two pieces, so "2/4/x" yields "2" and "4/x". The
                    // current value is taken from the first piece.
                    string[] split = groupId.Split(new char[] {'/'}, 2);
                    int current = 0;
                    // If the text before '/' is not an integer, TryParse leaves current at 0.
                    int.TryParse(split[0], out current);
                    return current;
                }

                return 0;
            }
        }

        public int TotalProgress
        {
            get
            {
                if (HasGroup)
                {
                    // Reads the text after the first '/'; for example, "2/4" gives 4. A second
                    // piece such as "4/x" fails TryParse and gives 0.
                    string[] split = groupId.Split(new char[] { '/' }, 2);
                    int total = 0;
                    int.TryParse(split[1], out total);
                    return total;
                }

                return 0;
            }
        }

        /// <summary>
        /// True when current equals total; for example, "4/4" gives true. With no group, both sides
        /// are 0, so this is also true.
        /// </summary>
        public bool IsFinalProgress {
            get {
                return CurrentProgress == TotalProgress;
            }
        }

        private GoalType goal;
        /// <summary>
        /// The StringValue texts are the exact strings the constructor accepts and that
        /// FinishedQuest stores in Goal; None corresponds to the empty string.
        /// </summary>
        public enum GoalType
        {
            [CodeBureau.StringValue("")]
            None,
            [CodeBureau.StringValue("Decorate")]
            Decorate,
            [CodeBureau.StringValue("Fix")]
            Fix,
            [CodeBureau.StringValue("End Day")]
            EndDay,
            [CodeBureau.StringValue("Dialogue")]
            Dialogue
        }
    }
}
