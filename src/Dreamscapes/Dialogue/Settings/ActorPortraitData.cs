// How one dialogue actor is drawn: its Spine skeleton and the animation name of each expression.
using Fentaza.Dreamscapes;

namespace Dreamscapes.Dialogue.Settings
{
    [System.Serializable]
    public struct ActorPortraitData
    {
        /// <summary>
        /// This maps an expression to the Spine animation name to play for it.
        /// </summary>
        [System.Serializable]
        public class ExpressionDict : AdvancedInspector.UDictionary<ActorExpression, string>
        {
        }

        public SpineStruct spineStruct;
        public ExpressionDict expressionDict;
    }
}
