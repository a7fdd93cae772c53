/*
 * Callbacks for choosing between the network and direct-connect rollover paths.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IRolloverSelectionParent
    {
        void GoToNetworkStart();
        void GoToDirectStart();
    }
}
