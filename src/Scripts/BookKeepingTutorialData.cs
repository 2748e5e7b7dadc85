// The tutorial being played and the last one finished, as analytics reports them.
namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Plain fields read by analytics; each setter overwrites the previous value without checks, so
    /// null or empty ids are stored as given.
    /// </summary>
    public class BookKeepingTutorialData
    {
        public string tutorial_currentTutorialID;
        public string tutorial_finishedTutorialID;
        public string tutorial_currentItemContext;
        /// <summary>
        /// Starts as NONE and no setter resets it, so it keeps the last result until another one is
        /// set.
        /// </summary>
        public AnalyticsConst.TutorialResult tutorial_result = AnalyticsConst.TutorialResult.NONE;

        public void Tutorial_SetCurrentTutorialId(string id)
        {
            tutorial_currentTutorialID = id;
        }

        public void Tutorial_SetFinishedTutorialId(string id)
        {
            tutorial_finishedTutorialID = id;
        }

        public void Tutorial_SetCurrentItemContext(string itemContext)
        {
            tutorial_currentItemContext = itemContext;
        }

        public void Tutorial_SetTutorialResult(AnalyticsConst.TutorialResult result)
        {
            tutorial_result = result;
        }
    }
}
