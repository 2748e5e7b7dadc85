/*
 * Tracks which UI states are shown, using a navigation stack and a separate modal stack, and
 * records which states need enter or remove animations without playing them. Init must run first:
 * it copies the configured states from uiModelSettings, attaches window behaviours already
 * registered through AddWindowBehaviour, and seeds the stack with a start state chosen from the
 * active scene's name. GoToState, PopState and ShowModal either push a new state or unwind a stack
 * back to an existing one, queuing the affected states in the pending lists. ShowUIWindow and
 * HideUIWindow only queue. The Pending properties expose those queues, and ClearAnimateList
 * empties them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fentaza.Dreamscapes.UI
{
    public class UIModel : MonoBehaviour
    {
        #region Editor
        #region SerializeField
        /// <summary>
        /// Backs activeState. It is serialized, so the current state is visible in the inspector.
        /// </summary>
        [SerializeField]
        private UIState _activeState;
        #endregion

        #region Public Property
        [Space(10)]
        public UIModelSettings uiModelSettings;
        #endregion

        #region Header UI Model
        [Space(20), Header("UIModel references")]
        public CanvasGroup[] canvasGroup;
        /// <summary>
        /// InitStateStack picks one of these start states from the active scene's name.
        /// initStateEnvironment also serves for any scene not listed there.
        /// </summary>
        public EnumState initStateSplash;
        public EnumState initStateEnvironment;
        public EnumState initStateMatchThree;
        public EnumState initStatePeriodicChallenge;
        #endregion
        #endregion

        #region CustomField
        /// <summary>
        /// Holds runtime copies of uiModelSettings.states, built by Init. Every lookup by EnumState
        /// searches this list with Find, so if a name appears twice the first entry wins.
        /// </summary>
        private List<UIState> stateList;
        /// <summary>
        /// Holds window behaviours registered before Init, keyed by their name. InitStatesData
        /// attaches them to each state that lists that window.
        /// </summary>
        private Dictionary<EnumWindowName, UIWindowBehaviour> windowDict = new Dictionary<EnumWindowName, UIWindowBehaviour>();
        /// <summary>
        /// The navigation stack keeps its top at the end. stateHistory receives every state
        /// entered, including modals, and is never trimmed.
        /// </summary>
        private List<UIState> stateStack;
        private List<UIState> stateHistory;

        /// <summary>
        /// States waiting for enter, remove and modal-remove animations. Entries are deduplicated
        /// with Contains, which for this struct compares every field, so copies of one registered
        /// state match because they share the same list references.
        /// </summary>
        private List<UIState> animateEnterTarget;
        private List<UIState> animateRemoveTarget;
        private List<UIState> animateModalRemoveTarget;

        // Modals
        private List<UIState> modalStack;

        /// <summary>
        /// Gets one entry per GoToState or ShowModal call that gets past its early returns.
        /// </summary>
        private List<UIActionState> actionHistory;
        #endregion

        #region Property
        /// <summary>
        /// Returns the last stack entry, or a placeholder None state with null windows when the
        /// stack is empty.
        /// </summary>
        private UIState TopStackState
        {
            get
            {
                if (stateStack.Count > 0)
                {
                    return stateStack[stateStack.Count - 1];
                }
                return new UIState(EnumState.None, null, EnumWindowBehavior.None);
            }
        }

        /// <summary>
        /// Works like TopStackState, but reads the modal stack.
        /// </summary>
        private UIState TopModalStackState
        {
            get
            {
                if (modalStack.Count > 0)
                {
                    return modalStack[modalStack.Count - 1];
                }
                return new UIState(EnumState.None, null, EnumWindowBehavior.None);
            }
        }

        /// <summary>
        /// Returns the state entered before the latest one. History includes modals, so a history
        /// of A, B, M gives B.
        /// </summary>
        public UIState prevState
        {
            get
            {
                if (stateHistory.Count >= 2)
                {
                    return stateHistory[stateHistory.Count - 2];
                }
                return new UIState(EnumState.None, null, EnumWindowBehavior.None);
            }
        }

        /// <summary>
        /// Returns the entry under the top of the stack, which is where PopState returns to: a
        /// stack of A, B, C gives B.
        /// </summary>
        public UIState prevStateStack
        {
            get
            {
                if (stateStack.Count >= 2)
                {
                    return stateStack[stateStack.Count - 2];
                }
                return new UIState(EnumState.None, null, EnumWindowBehavior.None);
            }
        }

        public UIState activeState
        {
            get { return _activeState; }
            private set { _activeState = value; }
        }

        /// <summary>
        /// These return the live lists, so ClearAnimateList empties what callers hold. ClearModal,
        /// however, replaces the modal list, so earlier references to
        /// PendingAnimateModalRemoveStates no longer see updates.
        /// </summary>
        public List<UIState> PendingAnimateEnterState
        {
            get { return animateEnterTarget; }
        }

        public List<UIState> PendingAnimateRemoveStates
        {
            get { return animateRemoveTarget; }
        }

        public List<UIState> PendingAnimateModalRemoveStates
        {
            get { return animateModalRemoveTarget; }
        }
        #endregion

        /// <summary>
        /// Creates every list before filling them, and all other methods assume this has run.
        /// windowDict is initialized at its declaration and not reset here, so behaviours added
        /// beforehand survive.
        /// </summary>
        public void Init()
        {
            stateList = new List<UIState>();
            stateStack = new List<UIState>();
            modalStack = new List<UIState>();
            animateEnterTarget = new List<UIState>();
            animateRemoveTarget = new List<UIState>();
            animateModalRemoveTarget = new List<UIState>();
            stateHistory = new List<UIState>();

            actionHistory = new List<UIActionState>();

            InitStatesData();
            InitStateStack();
        }

        private void InitStatesData()
        {
            // Copies each configured state through the constructor so it gets its own empty
            // WindowBehaviours list. The Windows list is still shared with the settings asset.
            foreach (UIState state in uiModelSettings.states)
            {
                stateList.Add(new UIState(state.Name, state.Windows, state.RenderBehavior));
            }

            // Prepare Window Behaviours
            foreach (UIState state in stateList)
            {
                // state is a struct copy, but WindowBehaviours is a reference, so adding here
                // fills the list held in stateList. Windows without a registered behaviour are
                // skipped silently.
                foreach (EnumWindowName windowName in state.Windows)
                {
                    UIWindowBehaviour windowBehaviour;
                    if (windowDict.TryGetValue(windowName, out windowBehaviour))
                    {
                        state.WindowBehaviours.Add(windowBehaviour);
                    }
                }
            }
        }

        private void InitStateStack()
        {
            // Scenes not named below keep the environment start state.
            var initState = initStateEnvironment;
            var currentScene = SceneManager.GetActiveScene();
            switch (currentScene.name)
            {
                case "02-Splash":
                    initState = initStateSplash;
                    break;
                case "04-Environment":
                    initState = initStateEnvironment;
                    break;
                case "05-Match-Three":
                case "07-Match-Three-Event":
                    initState = initStateMatchThree;
                    break;
                case "06-Periodic-Challenge-Menu":
                    initState = initStatePeriodicChallenge;
                    break;
            }

            // If the start state is missing from stateList, Find returns a default UIState, and
            // that is what gets pushed.
            activeState = stateList.Find(child => child.Name.Equals(initState));

            stateStack.Add(activeState);
            stateHistory.Add(activeState);
        }

        public void AddWindowBehaviour(UIWindowBehaviour windowBehaviour)
        {
            var key = windowBehaviour.name;
            // Dictionary.Add throws ArgumentException if a behaviour with the same name was
            // already registered.
            windowDict.Add(key, windowBehaviour);
        }

        public void AddWindowBehaviourOnRuntime(UIWindowBehaviour window)
        {
            // Handles behaviours created after Init: it attaches the window to every state that
            // lists it and leaves windowDict alone. Calling it twice for the same window adds it
            // twice.
            foreach (UIState stateData in stateList)
            {
                foreach (EnumWindowName window_key in stateData.Windows)
                {
                    if (window_key == window.name)
                    {
                        stateData.WindowBehaviours.Add(window);
                    }
                }
            }
        }

        public void GoToState(EnumButtonBehavior buttonBehavior, EnumState targetState)
        {
            // Any open modals are queued for removal first, even when a check below returns early.
            ClearModal();

            // Find yields a default UIState, with a zero-valued Name and null lists, when no
            // registered state matches.
            var state = stateList.Find(child => child.Name.Equals(targetState));

            if (state.Name.Equals(EnumState.None))
            {
                Debug.LogErrorFormat("EnumState \"{0}\" is either EnumState.None, or has not been registered in UIModel", targetState.ToString());
                return;
            }

            // Going to the state already on top does nothing and records no history.
            if (stateStack.Count > 0)
            {
                var TopState = TopStackState;
                if (TopState.Name == targetState)
                {
                    if (Debug.isDebugBuild)
                        Debug.Log("UI Model Self Top Stack");
                    return;
                }
            }

            int stateIndex = stateStack.FindIndex(delegate (UIState stackState)
    {
        return stackState.Name == targetState;
    });

            // If the target is already in the stack, the stack unwinds to it. Example: a stack of
            // A, B, C with target A gives index 1 and range 2, so C and then B are queued for
            // removal and RemoveRange(1, 2) leaves A. range is at least 1 because the top-of-stack
            // case returned above, so Last below never sees an empty list.
            bool isStateExist = stateIndex >= 0;

            if (isStateExist)
            {
                int index = stateIndex + 1; // Add 1 because index beginning at 0
                int range = stateStack.Count - index;

                // The explicit type argument calls LINQ's Reverse, which leaves stateStack
                // untouched. List.Reverse() would reverse the stack in place and return nothing.
                List<UIState> tempStateList = stateStack.Reverse<UIState>().Take(range).ToList();

                //Remove State in Reversed Order
                for (int i = 0; i < tempStateList.Count; i++)
                {
                    if (!animateRemoveTarget.Contains(tempStateList[i]))
                    {
                        animateRemoveTarget.Add(tempStateList[i]);
                    }
                }

                // Last() is the most recently queued removal, which is B in the example unless B
                // was already pending. If that state's behaviour is Replace, the target is queued
                // to enter again.
                UIState removedUIState = animateRemoveTarget.Last();
                if (removedUIState.RenderBehavior.Equals(EnumWindowBehavior.Replace))
                {
                    if (!animateEnterTarget.Contains(state))
                        animateEnterTarget.Add(state);
                }

                stateStack.RemoveRange(index, range);
            }
            else
            {
                // For a new state, Replace behaviour queues the current top for removal, and then
                // the state is pushed and queued to enter. Other behaviours leave the states under
                // it in place.
                if (state.RenderBehavior == EnumWindowBehavior.Replace)
                {
                    if (!animateRemoveTarget.Contains(TopStackState))
                        animateRemoveTarget.Add(TopStackState);
                }

                stateStack.Add(state);

                if (!animateEnterTarget.Contains(state))
                    animateEnterTarget.Add(state);
            }

            // Reached only on a successful move, so history and the action log grow once per move.
            activeState = state;

            stateHistory.Add(state);

            actionHistory.Add(new UIActionState(buttonBehavior, targetState));
        }

        public void PopState()
        {
            if (stateStack.Count == 0)
            {
                Debug.LogWarning("No more state in stack, Noop");
                return;
            }

            // Pops by going to the entry under the top, which makes GoToState's unwind branch
            // remove the top entry. Any open modals are cleared as well.
            GoToState(EnumButtonBehavior.PopState, prevStateStack.Name);

            if (Debug.isDebugBuild)
                Debug.Log("Pop State");

            DebugStack("Active State:" + activeState, stateStack);
        }

        public void ShowUIWindow(EnumState targetState)
        {
            var state = stateList.Find(child => child.Name.Equals(targetState));

            if (state.Name.Equals(EnumState.None))
            {
                Debug.LogErrorFormat("EnumState \"{0}\" is either EnumState.None, or has not been registered in UIModel", targetState.ToString());
                return;
            }

            // Queues the state to animate in without pushing it or recording history, so the
            // stacks and activeState stay as they are.
            if (!animateEnterTarget.Contains(state))
                animateEnterTarget.Add(state);
        }

        public void HideUIWindow(EnumState targetState)
        {
            var state = stateList.Find(child => child.Name.Equals(targetState));

            if (state.Name.Equals(EnumState.None))
            {
                Debug.LogErrorFormat("EnumState \"{0}\" is either EnumState.None, or has not been registered in UIModel", targetState.ToString());
                return;
            }

            // Unlike ShowUIWindow, a duplicate request logs an error instead of passing silently.
            if (animateRemoveTarget.Contains(state))
            {
                Debug.LogErrorFormat("EnumState \"{0}\" is already listed on animate remove target", targetState.ToString());
                return;
            }

            if (animateRemoveTarget == null)
            {
                animateRemoveTarget = new List<UIState>();
            }

            if (!animateRemoveTarget.Contains(state))
                animateRemoveTarget.Add(state);
        }

        public void ShowModal(EnumState targetState)
        {
            var state = stateList.Find(child => child.Name.Equals(targetState));

            if (state.Name.Equals(EnumState.None))
            {
                Debug.LogErrorFormat("EnumState \"{0}\" is either EnumState.None, or has not been registered in UIModel", targetState.ToString());
                return;
            }

            // A modal that matches the top of the main stack or the top modal is ignored.
            // Otherwise the modal stack is pushed or unwound the same way GoToState treats
            // stateStack, except that removals go to animateModalRemoveTarget and activeState is
            // not changed.
            if (stateStack.Count > 0)
            {
                var TopState = TopStackState;
                if (TopState.Name == targetState)
                {
                    Debug.Log("Modal : UI Model Self Top Stack");
                    return;
                }
            }

            if (modalStack.Count > 0)
            {
                var TopState = TopModalStackState;
                if (TopState.Name == targetState)
                {
                    Debug.Log("Modal : UI Model Self Top Modal Stack " + TopModalStackState.Name + " == " + targetState);
                    return;
                }
            }

            int stateIndex = modalStack.FindIndex(delegate (UIState modalState)
            {
                return modalState.Name == targetState;
            });

            bool isStateExist = stateIndex >= 0;

            if (isStateExist)
            {
                int index = stateIndex + 1; // Add 1 because index beginning at 0
                int range = modalStack.Count - index;

                List<UIState> tempStateList = modalStack.Reverse<UIState>().Take(range).ToList();

                //Remove State in Reversed Order
                for (int i = 0; i < tempStateList.Count; i++)
                {
                    if (!animateModalRemoveTarget.Contains(tempStateList[i]))
                    {
                        animateModalRemoveTarget.Add(tempStateList[i]);
                    }
                }

                UIState removedUIState = animateModalRemoveTarget.Last();
                if (removedUIState.RenderBehavior.Equals(EnumWindowBehavior.Replace))
                {
                    if (!animateEnterTarget.Contains(state))
                        animateEnterTarget.Add(state);
                }

                modalStack.RemoveRange(index, range);
            }
            else
            {
                if (state.RenderBehavior == EnumWindowBehavior.Replace)
                {
                    if (!animateModalRemoveTarget.Contains(TopModalStackState))
                        animateModalRemoveTarget.Add(TopModalStackState);
                }

                modalStack.Add(state);

                if (!animateEnterTarget.Contains(state))
                    animateEnterTarget.Add(state);
            }

            // Modals are logged as GoToState actions, with no separate button behaviour.
            stateHistory.Add(state);
            actionHistory.Add(new UIActionState(EnumButtonBehavior.GoToState, targetState));
        }

        public void ClearModal()
        {
            // Take(...).ToList() copies the stack, so the Clear below does not empty the copy. The
            // assignment replaces any modal removals already pending instead of adding to them.
            animateModalRemoveTarget = modalStack.Take(modalStack.Count).ToList();
            modalStack.Clear();
        }

        public void ClearAnimateList()
        {
            animateEnterTarget.Clear();
            animateRemoveTarget.Clear();
            animateModalRemoveTarget.Clear();
        }

        public EnumWindowBehavior GetEnumWindowBehavior(EnumState targetState)
        {
            // An unregistered state gives the default value of EnumWindowBehavior, because Find
            // returns a default UIState.
            return stateList.Find(child => child.Name.Equals(targetState)).RenderBehavior;
        }

        #region Debug
        [Inspect]
        public void DebugCurrentStack()
        {
            DebugStack("Active State:" + activeState, stateStack);
        }

        [Inspect]
        public void DebugCurrentModalStack()
        {
            DebugStack("Top Modal State:" + TopModalStackState.Name, modalStack);
        }

        public void DebugStack(string title, List<UIState> uiState)
        {
        }
        #endregion
    }
}
