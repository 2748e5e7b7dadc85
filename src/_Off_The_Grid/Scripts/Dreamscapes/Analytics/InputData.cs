/*
 * Plain data class holding one DecorationObject.QuestState value, with no behaviour of its own.
 */
using Fentaza.Dreamscapes.Environment;

namespace Fentaza.Dreamscapes
{
	//==============================================
	// DATA
	//==============================================

	public class PendingChangeDecorationData
	{
		/// <summary>
		/// A public field with no checks: callers may set any QuestState, and it starts at the
		/// enum's default.
		/// </summary>
		public DecorationObject.QuestState ActiveQuestState;

	}
}
