/*
 * Shows the user's servers in a list and lets them add, edit or remove one through a dialog.
 * Loading, adding, editing and deleting are requested from the hosting activity through
 * IServersParent. The activity answers through OnModelLoaded and the success methods, which reload
 * the list or redraw it. OnAttach must run before OnCreateView, because the view asks _parent to
 * load servers as soon as it is created. The loaded model is kept in _model and read by the click
 * handlers, the remove menu and the save button. At most one add/edit dialog is kept, in
 * _currentEditDialog.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    /// <summary>
    /// Hosts the server list and its add/edit dialog, and receives load and save results as a
    /// MainActivity.IFragment.
    /// </summary>
    public class ServersFragment : BaseAuthenticatedFragment, MainActivity.IFragment
    {
        /// <summary>
        /// Filled by Cheeseknife.Inject in OnCreateView and cleared by Cheeseknife.Reset in
        /// OnDestroyView, so it is set only while the view exists.
        /// </summary>
        [InjectView(Resource.Id.lstServerList)]
        private ListView _serverList;

        private IServersParent _parent;
        /// <summary>
        /// Null until the first OnModelLoaded, then replaced by each later load.
        /// </summary>
        private ServersViewModel _model;

        /// <summary>
        /// One spinner id per zone, in zone order; the dialog builds one spinner per entry, so
        /// every saved zone list has this many items.
        /// </summary>
        private static int[] ZoneSpinners = new[]
        {
            Resource.Id.spnOption1,
            Resource.Id.spnOption2,
            Resource.Id.spnOption3,
            Resource.Id.spnOption4,
            Resource.Id.spnOption5,
            Resource.Id.spnOption6,
            Resource.Id.spnOption7,
            Resource.Id.spnOption8
        };

        /// <summary>
        /// The dialog now open, kept so that a new dialog, a save success or view destruction can
        /// close it.
        /// </summary>
        private Dialog _currentEditDialog;

        public string GetTitle() { return Application.Context.GetString(Resource.String.title_servers_fragment); }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The cast throws InvalidCastException if the host activity does not implement
            // IServersParent.
            _parent = (IServersParent) activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _parent = null;
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Rows are built from _model.Servers in the same order, so the clicked position is
            // also the index of that server.
            ShowAddServerDialog(_model.Servers.ElementAt(e.Position));
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without this, OnCreateOptionsMenu and OnOptionsItemSelected are not called for this
            // fragment.
            HasOptionsMenu = true;
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Servers, container, false);

            Cheeseknife.Inject(this, view);

            _serverList.ItemClick += OnItemClick;

            // The servers are reloaded each time the view is created, and they arrive through
            // OnModelLoaded.
            _parent.LoadServers();

            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.ServersMenu, menu);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnuAdd)
            {
                ShowAddServerDialog(null);
            }
            else if (item.ItemId == Resource.Id.mnuRemove && _model != null)
            {
                // Each choice is labelled ServerId + 1, matching the row names from
                // UpdateServerNames, and the callback receives the chosen index in the same order.
                // For example, with ids 0 and 2 the labels are "1" and "3"; picking "3" gives
                // index 1, which is ServerId 2.
                AppLayer.ShowSingleChoiceDialog(
                        Activity,
                        Application.Context.GetString(Resource.String.title_select_a_server),
                        _model.Servers.Select(x => (x.ServerId + 1).ToString()).ToArray(), result =>
                        {
                            var itemToRemove = _model.Servers.ElementAt(result);
                            _parent.DeleteServer(itemToRemove.ServerId);
                        }

                );
            }

            // The base result is returned even when the item was handled here.
            return base.OnOptionsItemSelected(item);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            if (_serverList != null)
            {
                // Removes the handler attached in OnCreateView before the reference to the list is
                // cleared.
                _serverList.ItemClick -= OnItemClick;
            }

            Cheeseknife.Reset(this);
            // The add/edit dialog goes with the view, so it doesn't hold the activity.
            DismissIfNeccessary();
        }

        public void OnModelLoaded(ServersViewModel model)
        {           
            _model = model;
            Update();
        }

        public void OnServerAddedSuccess(Server server)
        {
            // Closes the dialog, then reloads so the list shows the saved server.
            DismissIfNeccessary();
            _parent.LoadServers();
        }
        public void OnServerDeleteSuccess(int id)
        {
            _parent.LoadServers();
        }

        public void OnServerEditedSuccess(Server server)
        {
            DismissIfNeccessary();
            _parent.LoadServers();
        }

        private void Update()
        {
            // A result can arrive after the fragment has left its activity, and a save can come
            // before the first load; then nothing is drawn.
            if (Activity != null && _model != null)
            {
                // The adapter is replaced on the UI thread, whichever thread delivered the result.
                Activity.RunOnUiThread(() =>
                {
                    UpdateServerNames();

                    // FindIndex gives -1 when no server has the current server's id; that index
                    // goes to ServersAdapter as it is.
                    _serverList.Adapter = new ServersAdapter(Activity,
                        _model.Servers.Cast<IZoneList>().ToList(), _model.Servers.FindIndex(x => x.ServerId == AppData.Instance.AppLogic.CurrentServer));
                });
            }
        }

        private void DismissIfNeccessary()
        {
            // A dialog that is no longer showing is left in the field and is replaced the next
            // time one opens.
            if (_currentEditDialog != null && _currentEditDialog.IsShowing)
            {
                _currentEditDialog.Dismiss();
                _currentEditDialog = null;
            }
        }

        private TextView GenerateTextView(string str)
        {
            return new TextView(Activity) {Text = str, Gravity = GravityFlags.Center};
        }

        private void ShowAddServerDialog(Server server)
        {
            // Closes any earlier dialog so only one add/edit dialog is ever kept.
            if (_currentEditDialog != null)
            {
                _currentEditDialog.Dismiss();
                _currentEditDialog = null;
            }

            _currentEditDialog = new Dialog(Activity);
            _currentEditDialog.SetContentView(Resource.Layout.AddServer);
            _currentEditDialog.SetTitle(Activity.GetString(Resource.String.title_add_server));

            var flowMeter1Check = _currentEditDialog.FindViewById<RadioButton>(Resource.Id.radFlowMeter1);
            var flowMeter2Check = _currentEditDialog.FindViewById<RadioButton>(Resource.Id.radFlowMeter2);
            var sensorOption = _currentEditDialog.FindViewById<Spinner>(Resource.Id.spnSensorOption);

            // A spinner position maps to a SensorOption value by a cast, both when a server is
            // loaded and when it is saved.
            var adapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.SensorOptions, Android.Resource.Layout.SimpleSpinnerItem);

            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            sensorOption.Adapter = adapter;

            var address = _currentEditDialog.FindViewById<EditText>(Resource.Id.txtAddress);
            var zones = new Spinner[ZoneSpinners.Length];

            // A single adapter is shared by all zone spinners, because they offer the same
            // choices.
            var zoneAdapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.ServerZones, Android.Resource.Layout.SimpleSpinnerItem);

            zoneAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            for (var i = 0; i < zones.Length; i++)
            {
                zones[i] = _currentEditDialog.FindViewById<Spinner>(ZoneSpinners[i]);
                zones[i].Adapter = zoneAdapter;
            }

            // Editing fills the controls from the server, zones it lacks as None; a new server
            // starts on flow meter 1.
            if (server != null)
            {
                // A Flow value other than 1 or 2 leaves both buttons unchecked, and saving is then
                // refused until one is picked.
                flowMeter1Check.Checked = server.Flow == 1;
                flowMeter2Check.Checked = server.Flow == 2;
                address.Text = server.Address;
                sensorOption.SetSelection((int) server.SensorOption);

                for (var i = 0; i < zones.Length; i++)
                {
                    zones[i].SetSelection(server.Zones.ElementAtOrDefault(i).GetValue());
                }
            }
            else
            {
                flowMeter1Check.Checked = true;
                flowMeter2Check.Checked = false;
            }

            _currentEditDialog.FindViewById<Button>(Resource.Id.btnSaveServer)
                .Click += (sender, e) =>
                {
                    // Neither flow meter chosen: an alert is shown, nothing is saved and the
                    // dialog stays open.
                    if (!flowMeter1Check.Checked && !flowMeter2Check.Checked)
                    {
                        AppData.Instance.AppLayer.ShowAlert(Activity.GetString(Resource.String.error_add_server_flowmeter));
                        return;
                    }
                    // Empty text, or text of only spaces, is refused here.
                    if (string.IsNullOrWhiteSpace(address.Text))
                    {
                        AppData.Instance.AppLayer.ShowAlert(Activity.GetString(Resource.String.error_add_server_address));
                        return;
                    }

                    // One zone per spinner, in ZoneSpinners order, converted from each spinner's
                    // selected position.
                    var zoneList =
                        zones.Select(x => ZoneUtil.GetZoneFromOption(x.SelectedItemPosition))
                            .ToArray();

                    if (server == null)
                    {
                        // Flow is 1 when meter 1 is checked and 2 otherwise; the result comes back
                        // through OnServerAddedSuccess.
                        _parent.AddServer(flowMeter1Check.Checked ? 1 : 2,
                           string.IsNullOrWhiteSpace(address.Text) ? null : address.Text,
                           zoneList, (SensorOption)sensorOption.SelectedItemPosition);
                    }
                    else
                    {
                        // The server is looked up by ServerId because _model may have been
                        // reloaded since the dialog opened; Single throws if that id is no longer
                        // in the list.
                        var currentServer = _model.Servers.Single(x => x.ServerId == server.ServerId);

                        // The model object is changed in place before the edit is requested, so
                        // the Update below already shows the new address and zones.
                        currentServer.Address = address.Text;
                        currentServer.Zones = zoneList;
                        currentServer.SensorOption = (SensorOption) sensorOption.SelectedItemPosition;


                        _parent.EditServer(currentServer.ServerId,
                            flowMeter1Check.Checked ? 1 : 2,
                           currentServer.Address,
                            zoneList, currentServer.SensorOption);
                    }
                    // Redraws right away; the dialog stays open until a success callback closes
                    // it.
                    Update();
                };

            _currentEditDialog.Show();
        }

        private void UpdateServerNames()
        {
            if (_model != null)
            {
                if (_model.Servers != null && _model.Servers.Count > 0)
                {
                    foreach (var server in _model.Servers)
                    {
                        // A server's name is its id plus one, so id 0 is shown as "1".
                        server.Name = (server.ServerId + 1).ToString();
                    }
                }
            }
        }
    }
}
