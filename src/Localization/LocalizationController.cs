/*
 * Passes each key lookup straight to the SmartLocalization LanguageManager singleton.
 */
using SmartLocalization;

namespace Localization
{
    public class LocalizationController : ILocalizationController
    {
        public string GetText(string key)
        {
            return LanguageManager.Instance.GetTextValue(key);
        }
    }
}
