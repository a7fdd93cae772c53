/*
 * Extends IRolloverParent with a network-connection check and a Done callback.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IRolloverDirectConnectResultParent : IRolloverParent
    {
        bool IsConnectedToQuadarixNetwork();
        void Done();
    }
}
