// Stand-in for TextMeshPro (TMPro): text components that keep their text, size and color (nothing is drawn) and show in the dump.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text { get => m_text; set { if (m_text == value) return; m_text = value ?? string.Empty; SetVerticesDirty(); } }
        public float fontSize { get => m_fontSize; set { m_fontSize = value; SetVerticesDirty(); } }
        public void SetText(string value) => text = value;

        public override string DescribeForDump() => Shown("Text \"" + (m_text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"");
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
