// Stand-in for TextMeshPro (TMPro): the TMP_Text base that I2's Localize looks for, keeping its text (nothing is drawn) and showing in the dump.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;

        public virtual string text { get => m_text; set { if (m_text == value) return; m_text = value ?? string.Empty; SetVerticesDirty(); } }

        public override string DescribeForDump() => Shown("Text \"" + (m_text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"");
    }
}
