// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem (selection, pointer-over-UI state), raycasters and input modules as plain components.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void Reset() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => this == null;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        static readonly List<EventSystem> s_Disabled = new List<EventSystem>();
        internal static int s_UIPressFrame = -10;   // frame of the last pointer press delivered to a UI object

        public static EventSystem current
        {
            get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
            // An unknown system is still put first here, while Unity logs an error and leaves the
            // list unchanged.
            set { if (value == null) return; s_Systems.Remove(value); s_Systems.Insert(0, value); }
        }

        // true when no EventSystem is enabled but one exists (disabled): Unity then delivers no UI input
        internal static bool InputBlocked
        {
            get { s_Disabled.RemoveAll(s => s == null); return current == null && s_Disabled.Count > 0; }
        }

        internal static void ResetState() { s_Systems.Clear(); s_Disabled.Clear(); BaseRaycaster.All.Clear(); s_UIPressFrame = -10; }

        [SerializeField] GameObject m_FirstSelected;
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        protected override void OnEnable() { s_Disabled.Remove(this); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); if (!s_Disabled.Contains(this)) s_Disabled.Add(this); }
        protected override void OnDestroy() { s_Systems.Remove(this); s_Disabled.Remove(this); }
        protected override void Start() { if (m_CurrentSelected == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected); }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// The pointer id is ignored. The result is true only up to one frame after the last UI
        /// press: a press in frame 100 gives true in frame 101 and false in frame 102. Unity
        /// instead asks the current input module whether that pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.FrameCount - s_UIPressFrame <= 1;

        public override string ToString() => "EventSystem selected: " + (m_CurrentSelected != null ? m_CurrentSelected.name : "none");
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> All = new List<BaseRaycaster>();
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        protected override void OnEnable() { if (!All.Contains(this)) All.Add(this); }
        protected override void OnDisable() { All.Remove(this); }
    }

    // No physics scene to cast into here: these report no hits (Physics2D input code sees touches via Input).

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
        /// <summary>
        /// Unity's base module answers false here, while this one asks the current event system.
        /// </summary>
        public virtual bool IsPointerOverGameObject(int pointerId) => EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(pointerId);
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    // Pointer input is delivered by EngineHost.Click (the player's click command); this module only carries settings.
    public class StandaloneInputModule : PointerInputModule
    {
        public override void Process() { }
    }

}
