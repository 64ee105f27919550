/*
 * Keeps a TextMeshProUGUI showing the localized text for its key followed by the suffix. It
 * refreshes on enable, whenever the key or suffix is set, and on every language change while
 * enabled.
 */
using Railways;
using TMPro;
using UnityEngine;

namespace Helper
{
    public class LocalizedTextMeshPro : MonoBehaviour
    {
        [SerializeField] string localizationKey;
        [SerializeField] string suffix;

        TextMeshProUGUI text;

        public string LocalizationKey
        {
            get => localizationKey;
            set
            {
                localizationKey = value;
                Refresh();
            }
        }

        public string Suffix
        {
            get => suffix;
            set
            {
                suffix = value;
                Refresh();
            }
        }

        void OnEnable()
        {
            // The handler is subscribed only while enabled and removed in OnDisable, so a disabled
            // object catches up through the Refresh call on its next enable.
            LocalizationManager.OnLanguageChanged += Refresh;
            Refresh();
        }

        void OnDisable()
        {
            LocalizationManager.OnLanguageChanged -= Refresh;
        }

        void Refresh()
        {
            if (!text)
                text = GetComponent<TextMeshProUGUI>();
            // An empty key, or no text component, leaves the current text unchanged.
            if (text && !string.IsNullOrEmpty(localizationKey))
                text.text = LocalizationManager.GetText(localizationKey) + suffix;
        }
    }
}
