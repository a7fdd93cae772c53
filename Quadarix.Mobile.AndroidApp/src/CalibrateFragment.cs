/*
 * Shows the calibration points of one zone in a list and lets the user switch zones from the
 * options menu. Loads are requested from the hosting activity, which is cast to ICalibrateParent
 * on attach. The loaded ZoneViewModel comes back through OnModelLoaded, which stores it and binds
 * a CalibrateListAdapter on the UI thread. The stored model also feeds the menu title and the zone
 * picker, so both skip their work until a model has arrived. A zone change from the picker or from
 * ZoneChanged starts a new load and rebuilds the menu so its title follows.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using Quadarix.Mobile.ViewModels;
using Fragment = Android.Support.V4.App.Fragment;

namespace Quadarix.Mobile.AndroidApp
{
    public class CalibrateFragment : ServerChangeBaseFragment, MainActivity.IFragment
    {
        [InjectView(Resource.Id.listview)]
        private ListView _listview;
        /// <summary>
        /// Latest model from OnModelLoaded, null until the first load returns. Its Zone is an index
        /// into ZoneIds, not a zone id.
        /// </summary>
        private ZoneViewModel _model;
        private ICalibrateParent _parent;

        public string GetTitle()
        {
            return Android.App.Application.Context.GetString(Resource.String.topbar_calibrate);
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // Make sure parent is never null
            _parent = (ICalibrateParent) activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _parent = null;// Clean up memory
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needed for OnCreateOptionsMenu to be called, so the zone menu item appears.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.CalibrateFragment, container, false);
            // Binds the InjectView fields such as _listview, so it must run before anything uses
            // them.
            Cheeseknife.Inject(this, view);
            // Loads by the current zone id each time the view is created, including after
            // rotation.
            _parent.LoadCalibration(AppData.Instance.CurrentZone);
            return view;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the bindings made in OnCreateView.
            Cheeseknife.Reset(this);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.Zone_Menu, menu);
            if (_model != null)// Handles the case where user rotates before request has returned
            {
                // The title shows the zone id at index Zone. For example, ZoneIds {3, 7} with Zone
                // 1 gives 7.
                menu.FindItem(Resource.Id.menu_zone).SetTitle(string.Format(Resources.GetString(Resource.String.menu_calibrate),
                    _model.ZoneIds.ElementAt(_model.Zone)));
            }
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_zone)
            {
                if (_model == null)
                {
                    return false;// User may rotate to fast and model is not set
                }
                AppLayer.ShowSingleChoiceDialog(Activity, // Must use activity to utilize android default dialog themes
                     Resources.GetString(Resource.String.popup_select_zone),
                     _model.ZoneIds.Select(x => x.ToString()).ToArray(), (result) =>
                     {
                         // result is the picked position, and the dialog's list follows ZoneIds
                         // order. The position is stored as the index and is turned into an id
                         // only for the load.
                         _model.Zone = result;
                         if (Activity != null)
                         {
                             // Rebuilds the menu so the title shows the newly picked zone.
                             Activity.InvalidateOptionsMenu();
                         }
                         _parent.LoadCalibration(_model.ZoneIds.ElementAt(result));
                     });
                return true;
            }
          
            return base.OnOptionsItemSelected(item);
        }

        protected override void ZoneChanged(int id)
        {
            // ZoneChanged can arrive while the fragment is detached, and then there is no parent
            // to load from.
            if (_parent == null)
            {
                return;
            }
            _parent.LoadCalibration(id);
            Activity.InvalidateOptionsMenu();
        }

        /// <summary>
        /// Valid up until controller ID is changed
        /// </summary>
        public void OnModelLoaded(ZoneViewModel model)
        {
            LoadModel(model);
        }

        private void LoadModel(ZoneViewModel model)
        {
            // Kept even when the view state is not valid, so a later menu build can still read it.
            _model = model;
            if (IsFragmentStateValid())
            {
                // RunOnUiThread makes the adapter swap happen on the UI thread, whichever thread
                // delivered the model.
                Activity.RunOnUiThread(() =>
                {
                    _listview.Adapter = new CalibrateListAdapter(Activity, _model.Points);    
                });
            }
        }
    }
}
