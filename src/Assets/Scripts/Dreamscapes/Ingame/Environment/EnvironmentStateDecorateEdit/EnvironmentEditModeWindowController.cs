// The edit-mode window of the home scene; the tutorial can hide its back button.
using UnityEngine;
using UnityEngine.UI;

namespace Fentaza.Dreamscapes
{
    public class EnvironmentEditModeWindowController : MonoBehaviour
    {
        [SerializeField] private Button backButton;

        public void SetBackButtonEnabled(bool isEnabled)
        {
            if (backButton != null) backButton.gameObject.SetActive(isEnabled);
        }
    }
}
