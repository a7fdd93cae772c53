/*
 * Shows the dashboard: the last-watering text, two bars for gallons used and run time, and a list
 * of sprinkler events. OnCreateView asks the hosting Activity, which must implement
 * IDashboardParent, to load the dashboard for the current server. The result comes back through
 * OnModelLoaded. Long-pressing an event asks the parent to clear it, and ClearErrorSuccess then
 * removes that row and redraws.
 */
using System;
using Android.Widget;
using Android.OS;
using Android.Views;
using Quadarix.Mobile.ViewModels;
using Quadarix.Mobile.Common;
using System.Linq;
using AdapterView = Android.Widget.AdapterView;
using Com.Lilarcor.Cheeseknife;
using Android.App;

namespace Quadarix.Mobile.AndroidApp
{
    public class DashboardFragment : BaseAuthenticatedFragment, MainActivity.IFragment
    {
        [InjectView (Resource.Id.InfoBox)]
        TextView _lastWateringDay;

        [InjectView (Resource.Id.ListSprinklerHealth)]
        ListView _sprinkerHealthList;

        [InjectView (Resource.Id.GallonsUsed)]
        GreenBar _gallonsUsedBar;

        [InjectView (Resource.Id.RunTime)]
        GreenBar _runTimeBar;

        DashboardViewModel _model;
        IDashboardParent _parent;

        public string GetTitle()
        {
            return Application.Context.GetString(Resource.String.title_dashboard);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true; // NECCESARY TO ADD ADDITIONAL MENU ITEMS
        }

        public override void OnAttach(Android.App.Activity activity)
        {
            base.OnAttach(activity);
            // The cast throws InvalidCastException when the Activity does not implement
            // IDashboardParent.
            _parent = (IDashboardParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();

            _parent = null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Unhooks the handler added in OnCreateView, so attaching and detaching stay paired
            // for each view.
            _sprinkerHealthList.ItemLongClick -= HandleErrorLongClick;
            Cheeseknife.Reset(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_dashboard, container, false);

            Cheeseknife.Inject(this, view);

            // Loading is requested only after injection, so the views exist by the time the model
            // comes back.
            _parent.LoadDashboard(AppData.Instance.CurrentServerId);

            _sprinkerHealthList.ItemLongClick += HandleErrorLongClick;

            return view;
        }

        void HandleErrorLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // The list position doubles as the index into SprinklerEvents, because the adapter is
            // built from that list in the same order. The position is passed on so that
            // ClearErrorSuccess can remove the matching row.
            if (_model != null && _parent != null)
                _parent.ClearError(_model.SprinklerEvents.ElementAt(e.Position).Server, _model.SprinklerEvents.ElementAt(e.Position).ZoneNumber, e.Position);
        }

        public void OnModelLoaded(DashboardViewModel model)
        {
            LoadModel(model);
        }

        public void ClearErrorSuccess(int zone, int position)
        {
            // The position is checked against the current list, so a stale or out-of-range
            // position removes nothing.
            if (_model != null && position >= 0 && position < _model.SprinklerEvents.Count)
            {
                _model.SprinklerEvents.RemoveAt(position);
                LoadModel(_model);
            }
        }

        void LoadModel(DashboardViewModel model)
        {
            // The model is stored even when the fragment state is invalid, so a later
            // ClearErrorSuccess still works on it.
            _model = model;

            if (IsFragmentStateValid())
            {
                Activity.RunOnUiThread(() =>
                    {
                        model.FilterLastWateringDays();

                        _lastWateringDay.Text = string.Format(Application.Context.GetString(Resource.String.next_watered_day), model.LastWateringDay.ToString());
                        // Gallons are shown as a percentage of 10000: 2500 gallons gives 25. The
                        // cast truncates, and totals above 10000 give more than 100.
                        var progress = (int)(((float)model.GallonsUsed / 10000) * 100);
                        var progressruntime = 2;

                        _gallonsUsedBar.Init(Resource.String.gallons_used_onlast7days, progress, model.GallonsUsed.ToString(), true);
                        _runTimeBar.Init(Resource.String.runtime_amount, progressruntime, Utils.GetRunTimeDisplay(model.RuntimeMinutes), false);

                        _sprinkerHealthList.Adapter = new FourColumnTextAdapter(Activity, model.SprinklerEvents.Cast<IFourColumnData>().ToList());
                    }
                );
            }
        }
    }
}
