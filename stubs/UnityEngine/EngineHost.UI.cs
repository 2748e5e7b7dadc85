// Engine host, UI part: EngineHost.Click delivers a finger tap on a GameObject through the EventSystems, as Unity's input module would;
// EngineHost.Type types into the focused InputField.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// Clears the UI statics (event systems, selectables, raycasters); runs at every EngineHost.Start (before the first scene).
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void ResetUI()
        {
            EventSystem.ResetState();
            Selectable.ResetState();
        }

        // A CanvasGroup up the hierarchy (until one that ignores its parents) that is not interactable or lets rays through blocks the tap.
        static bool BlockedByCanvasGroup(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable || !g.blocksRaycasts) return true;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return false;
        }

        /// The screen point of a GameObject: UI under an overlay canvas is placed in screen pixels; else through the canvas or main camera.
        internal static Vector2 ScreenPointOf(GameObject go)
        {
            var pos = go.transform.position;
            var canvas = go.GetComponentInParent<Canvas>();
            Camera cam = null;
            if (canvas != null)
            {
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) return pos;
                cam = canvas.worldCamera;
            }
            if (cam == null) cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(pos) : (Vector2)pos;
        }

        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || BlockedByCanvasGroup(go.transform)) return false;
            foreach (var cv in go.GetComponentsInParent<Canvas>(true)) if (!cv.enabled) return false;   // a disabled Canvas takes no taps
            var pos = ScreenPointOf(go);
            var es = EventSystem.current;
            bool ui = !EventSystem.InputBlocked && (ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) != null
                || ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) != null || ExecuteEvents.GetEventHandler<IPointerUpHandler>(go) != null);
            if (!ui)
            {
                // no UI handler: a plain tap at its place, for Input / Physics2D based code
                EventSystem.s_UIPressFrame = -10;
                Touch(pos);
                return go.GetComponentInParent<Collider2D>() != null || go.GetComponentInParent<Collider>() != null;
            }

            var hit = new RaycastResult { gameObject = go, screenPosition = pos, worldPosition = go.transform.position };
            var canvas = go.GetComponentInParent<Canvas>();
            if (canvas != null) hit.module = canvas.GetComponent<BaseRaycaster>();
            var ped = new PointerEventData(es)
            {
                pointerId = 0, position = pos, pressPosition = pos, delta = Vector2.zero, button = PointerEventData.InputButton.Left,
                pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true, clickCount = 1,
                clickTime = Time.unscaledTime, useDragThreshold = true, dragging = false
            };
            EventSystem.s_UIPressFrame = FrameCount;

            // enter: every object from the target up to the root
            for (var t = go.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, ped, ExecuteEvents.pointerEnterHandler);
                ped.hovered.Add(t.gameObject);
            }
            ped.pointerEnter = go;

            // press
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, ped);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerDownHandler);
            var clickTarget = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (pressed == null) pressed = clickTarget;
            var took = Takes(pressed) || Takes(clickTarget);   // before the click, which may hide the button
            ped.pointerPress = pressed; ped.rawPointerPress = go; ped.pointerClick = clickTarget;
            ped.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (ped.pointerDrag != null) ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.initializePotentialDrag);

            // release and click
            ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerUpHandler);
            var upClick = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (ped.pointerClick != null && ped.pointerClick == upClick && ped.eligibleForClick)
                ExecuteEvents.Execute(ped.pointerClick, ped, ExecuteEvents.pointerClickHandler);
            ped.eligibleForClick = false; ped.pointerPress = null; ped.rawPointerPress = null; ped.pointerClick = null; ped.pointerDrag = null;

            // a finger lifts: exit from everything hovered
            foreach (var h in ped.hovered) ExecuteEvents.Execute(h, ped, ExecuteEvents.pointerExitHandler);
            ped.hovered.Clear(); ped.pointerEnter = null;
            return took;
        }

        /// Types text on the keyboard into the focused InputField of the selected object, ending with Return; false when none is focused.
        public static bool Type(string text)
        {
            var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            var field = selected != null ? selected.GetComponent<InputField>() : null;
            if (field == null || !field.isFocused) return false;
            field.Type(text);
            return true;
        }

        // a handler takes the tap unless it is only a Selectable that is not interactable (as a disabled Button)
        static bool Takes(GameObject h)
        {
            if (h == null) return false;
            foreach (var c in h.GetComponents<Component>())
                if ((c is IPointerClickHandler || c is IPointerDownHandler) && !(c is Behaviour b && !b.isActiveAndEnabled) && !(c is Selectable s && !s.IsInteractable()))
                    return true;
            return false;
        }
    }
}
