/*
 * Entry screen of the rollover flow. Two buttons hand the choice to the hosting activity, one for
 * the home-network path and one for the direct-connect path, and the activity decides whether the
 * current network allows it.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using System;

namespace Quadarix.Mobile.AndroidApp
{
    public class RolloverSelectionFragment : Android.Support.V4.App.Fragment
    {
        [InjectView(Resource.Id.rolloverControllerButton)]
        private Button _homeNetworkButton; 

        [InjectView(Resource.Id.rolloverStoreButton)]
        private Button _directConnectButton;

        private IRolloverSelectionParent _parent;

        /// <summary>
        /// An empty public constructor lets the framework recreate the fragment.
        /// </summary>
        public RolloverSelectionFragment()
        {   
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The cast throws if the host lacks IRolloverSelectionParent. The reference is dropped
            // on detach, so a click arriving after that is ignored.
            _parent = (IRolloverSelectionParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _parent = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.rollover_selection, container, false);
            Cheeseknife.Inject(this, view);
            _homeNetworkButton.Click += _homeNetworkButton_Click;
            _directConnectButton.Click += _directConnectButton_Click;
            return view;
        }


        void _homeNetworkButton_Click(object sender, EventArgs e)
        {
            if (_parent != null)
            {
                _parent.GoToNetworkStart();
            }
        }
        void _directConnectButton_Click(object sender, EventArgs e)
        {
            if (_parent != null)
            {
                _parent.GoToDirectStart();
            }
        }
    }
}
