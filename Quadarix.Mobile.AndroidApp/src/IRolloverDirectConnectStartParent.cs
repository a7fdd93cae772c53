/*
 * Declares one callback that begins the direct-connect rollover flow.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IRolloverDirectConnectStartParent
    {
        void StartDirectConnect();
    }
}
