/*
 * Draws one sprite cut from a shared texture in immediate-mode GUI by turning its pixel rect into
 * normalized texture coordinates.
 */
using UnityEngine;

namespace Vellaro.Utilities
{
    public static class EditorUtils
    {
        public static void DrawTextureFromMultipleSprite(Sprite sprite)
        {
            Rect r = sprite.rect;
            // Reserves layout space the size of the sprite in pixels, so this overload must run
            // inside an OnGUI layout pass.
            Rect rect = GUILayoutUtility.GetRect(r.width, r.height);
            Texture2D spriteTexture = sprite.texture;
            // Example: a sprite spanning x 64 to 128 on a 256-pixel-wide texture maps to 0.25 to
            // 0.5.
            r.xMin /= spriteTexture.width;
            r.xMax /= spriteTexture.width;
            r.yMin /= spriteTexture.height;
            r.yMax /= spriteTexture.height;
            GUI.DrawTextureWithTexCoords(rect, spriteTexture, r);
        }

        public static void DrawTextureFromMultipleSprite(Sprite sprite, Rect containerRect)
        {
            Rect r = sprite.rect;
            Texture2D spriteTexture = sprite.texture;
            r.xMin /= spriteTexture.width;
            r.xMax /= spriteTexture.width;
            r.yMin /= spriteTexture.height;
            r.yMax /= spriteTexture.height;
            GUI.DrawTextureWithTexCoords(containerRect, spriteTexture, r);
        }
    }
}
