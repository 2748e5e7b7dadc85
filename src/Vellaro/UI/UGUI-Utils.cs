/*
 * Converts a world position, or a transform's position, into main-camera screen pixels shifted so
 * the canvas centre becomes the origin, for placing UI over world objects.
 */
using UnityEngine;

namespace Vellaro.UI{
    public static class UguiUtils
    {
        public static Vector2 GetCanvasSpacePosition(Canvas canvas, Transform target)
        {
            return GetCanvasSpacePosition(canvas, target.position);
        }

        public static Vector2 GetCanvasSpacePosition(Canvas canvas, Vector3 position)
        {
            RectTransform CanvasRect = canvas.GetComponent<RectTransform>();
     
            Vector2 ViewportPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, position);
     
            ViewportPosition -= CanvasRect.sizeDelta * 0.5f; //make the anchor the center
     
            return ViewportPosition;
        }
    }
}
