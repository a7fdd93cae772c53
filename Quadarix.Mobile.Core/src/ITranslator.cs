/*
 * Looks up display text by key, as ErrorMessageManager does for its error keys.
 */
namespace Quadarix.Mobile.Core
{
    public interface ITranslator
    {
        string GetTranslation(string key);
    }
}
