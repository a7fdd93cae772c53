/*
 * Extends IRolloverParent with success and failure navigation and a query for the expected SSID.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IRolloverNetworkStatusParent : IRolloverParent
    {
        void GoToNetworkSuccess();
        void GoToNetworkFailed();
        string GetWifiNetwork();
    }
}
