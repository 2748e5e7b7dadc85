/*
 * An analytics record for a decoration change that holds the quest, environment, picked index and
 * coins spent. Area, day and quest number are derived from questId through AnalyticsUtility on
 * every read.
 */
using Fentaza.Dreamscapes.Environment;

namespace Fentaza.Dreamscapes
{
	public class ChangeDecorationData
	{
		public string questId;
		public global::Dreamscapes.Quest.Quest.GoalType goal;
		public string environmentId;
		public int pickedDecorationIndex;
		public int coinUsed;

		public int Area
		{
			get 
			{
				return AnalyticsUtility.GetAreaFromQuestID(questId);
			}
		}
		
		public int Day
		{
			get 
			{
				return AnalyticsUtility.GetDayFromQuestID(questId);
			}
		}

		public int QuestNumber
		{
			get 
			{
				return AnalyticsUtility.GetQuestNumberFromQuestID(questId);
			}
		}
	}
}
