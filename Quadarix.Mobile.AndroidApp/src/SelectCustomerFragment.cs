/*
 * Shows the stored customers that have an address, lets one be selected, and sends the choice to
 * the hosting activity. Selection is kept as a position in _customers; every selection change and
 * every resume calls Init, which reloads customers from CustomerDatabase and rebuilds the adapter
 * with the highlight. The add/edit and select buttons read that position and call
 * ISelectCustomerParent, and a long press offers to delete the pressed customer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Quadarix.Mobile.Core.Data;
using V4 = Android.Support.V4.App;
using DSoft.Messaging;
using Com.Lilarcor.Cheeseknife;

namespace Quadarix.Mobile.AndroidApp
{
    public class SelectCustomerFragment : V4.Fragment
    {
        [InjectView(Resource.Id.lstView)]ListView _listview;   
        [InjectView(Resource.Id.btnSelect)]Button _selectButton;
        [InjectView(Resource.Id.btnAdd)]Button _addEditButton;
        [InjectView(Resource.Id.lblNoCustomers)]TextView _noCustomersText;    


        /// <summary>
        /// Filtered copy from the database, rebuilt by Init, so an index into it holds only until
        /// the next Init.
        /// </summary>
        IList<Customer> _customers;
        CustomerDatabase _customerDb;
        /// <summary>
        /// Position in _customers of the selected row, or null for none; it drives both the
        /// highlight and the add/edit button label.
        /// </summary>
        int? _currentItem;

        ISelectCustomerParent _parent;

        SelectCustomerAdapter _adapter;

        public override void OnAttach (Activity activity)
        {
            base.OnAttach (activity);
            // The cast throws if the activity doesn't implement ISelectCustomerParent; the
            // reference is cleared in OnDetach.
            _parent = (ISelectCustomerParent)activity;
        }

        public override void OnDetach ()
        {
            base.OnDetach ();
            _parent = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.fragment_select, container, false);

            _customerDb = new CustomerDatabase(AppData.Instance.FolderFinder);
            Cheeseknife.Inject(this, v);

            _listview.ItemClick += HandleAddressClicked;
            _listview.ItemLongClick += HandleLongClick;
            _selectButton.Click += HandleSelectClicked;
            _addEditButton.Click += HandleAddEditClicked;
            // No selection when the view is created; OnResume then fills the list.
            _currentItem = null;
            UpdateAddEditButton();

            return v;
        }

        void HandleLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // The message shows the pressed customer's address; confirming deletes that customer
            // by id, clears the selection because positions shift after a delete, and reloads.
            AppData.Instance.AppLayer.ShowPromptWithTwoOptions(GetString(Resource.String.dialog_deletecustomer_title),
                                                               _customers.ElementAt(e.Position).Address,
                                                               GetString(Resource.String.dialog_deletecustomer_message), 
                                                               GetString(Android.Resource.String.Cancel), 
                                                               () => { 
                                                                    _customerDb.DeleteCustomer(_customers.ElementAt(e.Position).Id.Value);
                                                                    _currentItem = null;
                                                                    Init();
                                                               },
                                                               null, 
                                                               true);
        }

        public override void OnResume ()
        {
            base.OnResume ();
            // Reloads on every resume, so edits saved by the edit screen show when returning here.
            Init ();
        }

        void HandleAddEditClicked (object sender, EventArgs e)
        {
            // Without a selection the button adds a customer; with one it edits the customer at
            // that position.
            if (_currentItem == null) {
                _parent.AddCustomer ();
            } else {
                _parent.EditCustomer (_customers.ElementAt (_currentItem.Value).Id.Value);
            }            
        }

        void HandleSelectClicked (object sender, EventArgs e)
        {
            // Selecting needs a chosen row; otherwise a toast shows and nothing else happens.
            if (_currentItem == null) {
                ShowNoItemSelected ();
                return;
            }
            _parent.MoveOn (_customers.ElementAt (_currentItem.Value).Id.Value);
        }

        void ShowNoItemSelected()
        {
            Toast.MakeText(Activity, Resource.String.toast_no_address_selected, ToastLength.Long).Show();
        }

        void HandleAddressClicked (object sender, AdapterView.ItemClickEventArgs e)
        {            
            // Tapping the selected row clears the selection; any other row becomes selected. With
            // row 2 selected, tapping 2 gives null and tapping 3 gives 3.
            if (_currentItem != null && e.Position == _currentItem.Value) {
                _currentItem = null;
            } else {
                _currentItem = e.Position;
            }

            // Init rebuilds the adapter so the highlight and button label follow the new
            // selection.
            Init ();
        }

        void UpdateAddEditButton ()
        {
            _addEditButton.Text = GetString (_currentItem != null ? Resource.String.btnEdit : Resource.String.btnAdd);
        }

        public override void OnDestroy ()
        {
            base.OnDestroy ();
            // Clears the injected view references held by this fragment.
            Cheeseknife.Reset(this);
        }    

        void Init()
        {
            _customers = _customerDb.GetAll ().Where (x => !string.IsNullOrEmpty (x.Address)).ToList ();
            // With nothing to show, the list is hidden and the empty-state label shown; the
            // previous adapter stays on the hidden list.
            if (_customers.Count == 0) {
                _listview.Visibility = ViewStates.Gone;
                _noCustomersText.Visibility = ViewStates.Visible;
                UpdateAddEditButton();
                return;
            }

            _listview.Visibility = ViewStates.Visible;
            _noCustomersText.Visibility = ViewStates.Gone;

            // Customers with an empty address are left out of _customers as well as the display,
            // so a list position and _currentItem index the same customer.
            _adapter = new SelectCustomerAdapter(Activity, Android.Resource.Layout.SimpleListItem1, _customers.Where (x => !string.IsNullOrEmpty (x.Address)).Select (x => x.ToString ()).ToArray ());
            // A null selection leaves the new adapter's SelectedItem null, so no row is
            // highlighted.
            if(_currentItem != null)
                _adapter.SelectedItem = _currentItem.Value;

            _listview.Adapter = _adapter;
            UpdateAddEditButton();
        }
    }
}
