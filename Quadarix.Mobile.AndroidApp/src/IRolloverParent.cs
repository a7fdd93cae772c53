/*
 * Base rollover callback, inherited by other parents, that opens the Wi-Fi settings.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IRolloverParent
    {
        void GoToWifiSettings();
    }
}
