/*
 * Adapts a DSoft MessageBus to the core IMessageBus interface by passing each Post call unchanged
 * to the wrapped bus.
 */
using Quadarix.Mobile.Core;
using DSoft.Messaging;
namespace Quadarix.Mobile.AndroidApp
{
    public class MyMessageBus : IMessageBus
    {
        MessageBus _bus;

        public void Post(string id, object sender, object[] model)
        {
            _bus.Post(id, sender, model);
        }

        public MyMessageBus(MessageBus bus)
        {
            _bus = bus;
        }
    }
}
