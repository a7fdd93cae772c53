/*
 * First screen of the direct-connect path. A single button asks the hosting activity, which must
 * implement IRolloverDirectConnectStartParent, to start the direct connection.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;

namespace Quadarix.Mobile.AndroidApp
{
    public class RolloverDirectConnectStartFragment : Android.Support.V4.App.Fragment
    {

        /// <summary>
        /// Bound by Cheeseknife.Inject in OnCreateView and null before that.
        /// </summary>
        [InjectView(Resource.Id.rolloverDirectConnectSignInButton)] 
        Button _connectButton;

        private IRolloverDirectConnectStartParent _parent;

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The cast throws for a host without the interface. The reference is cleared in
            // OnDetach, so a late click is ignored.
            _parent = (IRolloverDirectConnectStartParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _parent = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.rollover_directconnect_start, container, false);
            Cheeseknife.Inject(this, view);
            _connectButton.Click += _connectButton_Click;
            return view;
        }

        void _connectButton_Click(object sender, EventArgs e)
        {
            if (_parent != null)
            {
                _parent.StartDirectConnect();
            }
        }
    }
}
