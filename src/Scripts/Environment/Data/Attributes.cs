/*
 * Empty marker attribute derived from FieldAttribute. DecorationModel puts it on PreviewIcon.
 */
using UnityEngine;

namespace AdvancedInspector
{
    public class PreviewSpriteAttribute : FieldAttribute
    {
        public PreviewSpriteAttribute()
        {
        }
    }
}
