// A button over a finished quest's decoration in edit mode; tapping it asks to redecorate that quest.
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Fentaza.Dreamscapes.Environment.UI
{
    /// <summary>
    /// Create buttons through Factory so Zenject fills decorateEditSignal. Before Init runs, a
    /// click fires questId as it was serialized.
    /// </summary>
    public class DecorateEditButton : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<DecorateEditButton> { }

        [Inject] private EnvironmentSignal.DecorateEditSignal decorateEditSignal;

        public string questId;
        [SerializeField] private Image icon;

        public void Init(string id, Sprite sprite, Vector3 position)
        {
            questId = id;
            transform.position = position;
            // A null sprite keeps the icon's existing sprite.
            if (icon != null && sprite != null) icon.sprite = sprite;
            Button button = GetComponentInChildren<Button>();
            if (button != null)
            {
                // Old listeners are removed first, so calling Init again does not fire the signal
                // twice per click.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(OnClicked);
            }
        }

        public void OnClicked()
        {
            decorateEditSignal.Fire(questId);
        }
    }
}
