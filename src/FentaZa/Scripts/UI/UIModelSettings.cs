/*
 * Defines the asset that lists every UI state, along with the state struct itself: a name, the
 * windows it shows, and how it renders over the state below. UIModel copies these states at Init
 * and fills WindowBehaviours at runtime.
 */
using AdvancedInspector;
using UnityEngine;
using System.Collections.Generic;

namespace Fentaza.Dreamscapes.UI
{
    [System.Serializable, CreateAssetMenu(fileName = "UIModelSettings", menuName = "UI/UIModelSettings")]
    public class UIModelSettings : ScriptableObject
    {
        public List<UIState> states;
    }

    [System.Serializable]
    public struct UIState
    {
        public EnumState Name;
        public List<EnumWindowName> Windows;
        public EnumWindowBehavior RenderBehavior;
        /// <summary>
        /// Stays hidden in the inspector because UIModel fills it at runtime.
        /// </summary>
        [HideInInspector]
        public List<UIWindowBehaviour> WindowBehaviours;

        /// <summary>
        /// Gives each state a fresh WindowBehaviours list, while Windows keeps the caller's list
        /// reference.
        /// </summary>
        public UIState(EnumState _name, List<EnumWindowName> _windows, EnumWindowBehavior _renderBehavior)
        {
            Name = _name;
            Windows = _windows;
            RenderBehavior = _renderBehavior;

            WindowBehaviours = new List<UIWindowBehaviour>();
        }

        public override string ToString()
        {
            return Name.ToString();
        }
    }
}
