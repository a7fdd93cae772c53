/*
 * Declares a single Done callback that takes no arguments and returns nothing.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IEditCustomerParent
    {
        void Done();
    }
}
