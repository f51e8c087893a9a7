/*
 * Keeps a label's text in step with the current language. OnEnable subscribes to language changes
 * and refreshes at once, so a label enabled after a switch still shows the current text. OnDisable
 * unsubscribes.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Shows the text of its key on the TextMeshPro or tk2dTextMesh of its object, again on each
    /// language change.
    /// </summary>
    public class LocalizationLabel : MonoBehaviour
    {
        /// <summary>
        /// Protected so that subclasses overriding Refresh can read the key.
        /// </summary>
        [SerializeField] protected string _key;

        private void OnEnable()
        {
            LanguageManager.Instance.OnChangeLanguage += LanguageChanged;
            Refresh(LanguageManager.Instance.LanguageCode);
        }

        private void OnDisable()
        {
            LanguageManager.Instance.OnChangeLanguage -= LanguageChanged;
        }

        private void LanguageChanged(LanguageManager languageManager)
        {
            Refresh(languageManager.LanguageCode);
        }

        /// <summary>
        /// The language code is not read. The text comes from LanguageManager, and a TMP_Text on
        /// the object takes precedence over a tk2dTextMesh.
        /// </summary>
        protected virtual void Refresh(string languageCode)
        {
            var text = LanguageManager.Instance.GetTextValue(_key);
            var textMeshPro = GetComponent<TMP_Text>();
            if (textMeshPro != null)
            {
                textMeshPro.text = text;
                return;
            }

            // The object must have one of the two components; otherwise GetComponent gives null
            // here.
            GetComponent<tk2dTextMesh>().text = text;
        }
    }
}
