/*
 * Publishes a message under a string id, with its sender and payload objects.
 */
namespace Quadarix.Mobile.Core
{
    public interface IMessageBus
    {
        void Post(string id, object sender, params object[] model);
    }
}
