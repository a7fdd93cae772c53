/*
 * Holds the form for creating or editing a customer's name and address, plus the list adapter used
 * by the select screen. Create stores the id in the fragment arguments; OnCreateView reads it back
 * and fills the form from the database when that customer exists. The Done button validates, saves
 * through CustomerDatabase, then hands control to the hosting activity, which must implement
 * IEditCustomerParent.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Quadarix.Mobile.Core.Data;
using V4 = Android.Support.V4.App;
using Com.Lilarcor.Cheeseknife;

namespace Quadarix.Mobile.AndroidApp
{
    public class EditCustomerFragment : V4.Fragment
    {
        /// <summary>
        /// -1, or any id without a stored customer, means a new customer.
        /// </summary>
        int _currentId;
        const string INDEX = "index";

        /// <summary>
        /// Set in OnCreateView; decides whether SaveState updates the stored customer or creates
        /// one.
        /// </summary>
        bool _isEditing;

        [InjectView(Resource.Id.txtName)]EditText _editName; 
        [InjectView(Resource.Id.txtAddress)]EditText _editAddr; 
        [InjectView(Resource.Id.btnDone)]Button _editDoneButton; 

        IEditCustomerParent _parent;
        CustomerDatabase _customerDb;

        /// <summary>
        /// An id below zero, the default, opens a blank form for a new customer.
        /// </summary>
        public static EditCustomerFragment Create(int id = -1)
        {
            var  frag = new EditCustomerFragment();
            var args = new Bundle();
            // The id goes in the arguments bundle, which the fragment manager keeps across
            // recreation, unlike a field.
            args.PutInt(INDEX, id);
            frag.Arguments = args;

            return frag;
        }

        public override void OnAttach (Activity activity)
        {
            base.OnAttach (activity);
            // The cast throws if the activity doesn't implement IEditCustomerParent; the reference
            // is dropped again in OnDetach.
            _parent = (IEditCustomerParent)activity;
        }

        public override void OnDetach ()
        {
            base.OnDetach ();
            _parent = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.fragment_editcustomer, container, false);
            Cheeseknife.Inject (this, v);

            _customerDb = new CustomerDatabase(AppData.Instance.FolderFinder);

            _editDoneButton.Click += HandleDoneClick;
            _currentId = -1;

            if (Arguments != null)
            {
                _currentId = Arguments.GetInt(INDEX, -1);
            }

            // Edit mode needs both a non-negative id and a customer still in the database, so a
            // deleted id falls back to a blank new form.
            if (_currentId >= 0 && _customerDb.FindById(_currentId) != null) {
                _isEditing = true;
                UpdateUI(_customerDb.FindById(_currentId));
            } else {
                _isEditing = false;
                UpdateUI (null);
            }
            return v;
        }

        void HandleDoneClick (object sender, EventArgs e)
        {
            // Both fields are required; an empty one shows a toast and nothing is saved.
            if (string.IsNullOrEmpty (_editName.Text)) {
                Toast.MakeText (Activity, Resource.String.toast_please_enter_name, ToastLength.Long).Show ();
                return;
            }

            if (string.IsNullOrEmpty (_editAddr.Text)) {
                Toast.MakeText (Activity, Resource.String.toast_please_enter_address, ToastLength.Long).Show ();
                return;
            }

            SaveState();            
            _parent.Done ();
        }

        void SaveState()
        {
            Customer c = null;

            // Edit mode reloads the stored customer so its other fields keep their values; a new
            // Customer gets only name and address here.
            if (_isEditing)
            {
                c = _customerDb.FindById(_currentId);
            }
            else
            {
                c = new Customer();
            }
           
            c.Name = _editName.Text;
            c.Address = _editAddr.Text;
            _customerDb.SaveCustomer(c);            
        }

        void UpdateUI(Customer customer)
        {
            // A new customer leaves the inflated fields as they are.
            if (customer == null) {
                return;
            }

            _editName.Text = customer.Name;
            _editAddr.Text = customer.Address;
        }
    }   

    /// <summary>
    /// Select-screen adapter that draws the row at SelectedItem with the click_blue background.
    /// </summary>
    public class SelectCustomerAdapter : ArrayAdapter<string>
    {
        public int? SelectedItem { get; set; }

        public SelectCustomerAdapter(Activity activity, int resource, string[] items)
            : base(activity, resource, items)
        {

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var retval = base.GetView(position, convertView, parent);
            // Set on every call because row views are recycled: a row reused from position 2 must
            // lose the highlight when shown at position 5.
            retval.SetBackgroundResource(SelectedItem != null && SelectedItem.Value == position ? Resource.Drawable.click_blue : Resource.Drawable.click_selector);
            return retval;
        }
    }
}
