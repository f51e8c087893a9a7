/*
 * Looks up localized text by key; LocalizationController implements it.
 */
namespace Localization
{
    public interface ILocalizationController
    {
        string GetText(string key);
    }
}
