/*
 * Declares one callback that starts a rollover with a given SSID and password.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IRolloverNetworkStartParent
    {
        void Rollover(string ssid, string password);
    }
}
