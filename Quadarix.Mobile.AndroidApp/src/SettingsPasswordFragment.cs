/*
 * Keeps a list of Wi-Fi names with passwords, stored by PasswordManager as one JSON string in
 * shared preferences. The fragment loads the list once when its activity is created and shows each
 * entry's Address. Tapping an entry or the add menu item opens the same dialog, for editing or for
 * adding, and a long press asks for confirmation before deleting. Every change edits the in-memory
 * list, saves the whole list and rebuilds the adapter, so list positions always match indices in
 * _list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = Android.Support.V4.App.Fragment;

namespace Quadarix.Mobile.AndroidApp
{
    public class SettingsPasswordFragment : Android.Support.V4.App.ListFragment, MainActivity.IFragment
    {
        private List<Ssid> _list;
        private PasswordManager _manager;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            SetEmptyText("No SSID's. Tap 'Add'");
            _manager = new PasswordManager(Application.Context);
            // Loaded only here; later changes go through _list and are saved back, not reloaded.
            _list = _manager.GetAll();
            RefreshList();
            // A long press deletes, and a plain tap is handled by OnListItemClick.
            ListView.ItemLongClick += ItemLongClick;
        }

        public string GetTitle()
        {
            return "Passwords";
        }

        private void ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            AppData.Instance.AppLayer.ShowPromptWithTwoOptions(Resources.GetString(Resource.String.popup_password_title), Resources.GetString(Resource.String.popup_password_message),
                Resources.GetString(Resource.String.ok), Resources.GetString(Resource.String.cancel), () =>
                {
                    // e.Position is a valid index into _list because the adapter is rebuilt from
                    // _list after every change.
                    _list.RemoveAt(e.Position);
                    _manager.Save(_list);
                    RefreshList();
                });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Required for the add item from settings_password_menu to appear.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.settings_password_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add)
            {
               ShowEditDialog();   
            }
            return base.OnOptionsItemSelected(item);
        }

        private void RefreshList()
        {
            // Builds a fresh adapter from a snapshot array of addresses, so changes to _list show
            // only after another call.
            ListAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, _list.Select(x => x.Address).ToArray());
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            ShowEditDialog(position);
        }

        /// <summary>
        /// Show dialog
        /// </summary>
        private void ShowEditDialog(int? positionId = null)
        {
            // With a position, the dialog edits that entry in place; without one, the button
            // appends a new entry. The click handler captures the position as it was when the
            // dialog opened.
            Dialog dialog = new Dialog(Activity);
            dialog.SetContentView(Resource.Layout.wifi_picker);
            dialog.SetTitle(Activity.GetString(Resource.String.firsttimedialog_title));
            EditText ssid = dialog.FindViewById<EditText>(Resource.Id.title);
            EditText password = dialog.FindViewById<EditText>(Resource.Id.message);
            CheckBox showPassword = dialog.FindViewById<CheckBox>(Resource.Id.show_password);
            Button button = dialog.FindViewById<Button>(Resource.Id.connect);
            if (positionId.HasValue)
            {
                ssid.Text = _list.ElementAt(positionId.Value).Address;
                password.Text = _list.ElementAt(positionId.Value).Password;
            }
            showPassword.CheckedChange += (sender, e) =>
                                          {
                                              // Checked shows the password as plain text, and
                                              // unchecked masks it with the password variation.
                                              password.InputType = e.IsChecked
                                                  ? Android.Text.InputTypes.ClassText
                                                  : Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                                              // Puts the cursor back at the end after the input
                                              // type changes.
                                              password.SetSelection(password.Text.Length);
                                          };
            button.Click += (sender, e) =>
                            {
                                // Both fields must be non-empty. On failure an alert is shown and
                                // the dialog stays open.
                                if (string.IsNullOrEmpty(ssid.Text))
                                {
                                    AppData.Instance.AppLayer.ShowAlert(Activity.GetString(Resource.String.popup_missing_input_ssid));
                                    return;
                                }
                                if (string.IsNullOrEmpty(password.Text))
                                {
                                    AppData.Instance.AppLayer.ShowAlert(Activity.GetString(Resource.String.popup_missing_input_password));
                                    return;
                                }

                                if (positionId.HasValue)
                                {
                                    _list.ElementAt(positionId.Value).Address = ssid.Text;
                                    _list.ElementAt(positionId.Value).Password = password.Text;
                                }
                                else
                                {
                                    // There is no duplicate check, so adding an address already in
                                    // the list creates a second entry.
                                    _list.Add(new Ssid() {Address = ssid.Text, Password = password.Text});
                                }
                                _manager.Save(_list);
                                RefreshList();
                                dialog.Dismiss();
                            };
            dialog.Show();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }

    public class PasswordManager
    {
        ISharedPreferences _prefs;
        private const string SSIDS = "ids";

        public PasswordManager(Context context)
        {
            _prefs = context.GetSharedPreferences("ssid", FileCreationMode.Private);
        }

        public void Save(List<Ssid> list)
        {
            // Serializes the full list and replaces the stored value under one key. Apply writes
            // to disk in the background.
            _prefs.Edit().PutString(SSIDS, JsonUtils.ToJson(list)).Apply();
        }

        public List<Ssid> GetAll()
        {
            string json = _prefs.GetString(SSIDS, null);
            // When nothing has been saved yet, this returns an empty list rather than null.
            if (json == null)
            {
                return new List<Ssid>();
            }
            return JsonUtils.FromJson<List<Ssid>>(json);
        }
    }

    public class Ssid
    {
        /// <summary>
        /// Address is the network name shown in the list, and Password is stored as entered.
        /// </summary>
        public string Address { get; set; }
        public string Password { get; set; }
        public string Friendly { get; set; }
    }
}
