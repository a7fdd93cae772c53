/*
 * Customer-list callbacks: edit or move on with a customer by id, or add one.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface ISelectCustomerParent
    {
        void EditCustomer(int id);
        void AddCustomer();
        void MoveOn(int id);
    }
}
