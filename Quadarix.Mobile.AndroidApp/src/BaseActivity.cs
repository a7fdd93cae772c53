using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;

namespace Quadarix.Mobile.AndroidApp
{
    /// <summary>
    /// Base of the app's activities: the one shown is the one AppLayer shows its dialogs on, and
    /// screens that ask for it prompt when a connection change leaves the phone on the wrong
    /// network.
    /// </summary>
    public abstract class BaseActivity : AppCompatActivity
    {
        WifiChangeListener _connectionChangeListener;

        protected abstract bool ShouldShowConnectionChange();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AppData.Instance.AppLayer.UpdateContext(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            AppData.Instance.AppLayer.UpdateContext(this);
            _connectionChangeListener = new WifiChangeListener { ChangeCallback = () => ShowWrongNetworkPrompt(this, true) };
            RegisterReceiver(_connectionChangeListener, new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE"));
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnregisterReceiver(_connectionChangeListener);
        }

        /// <summary>
        /// Shows the not-connected prompt when the phone is off the network the app talks to the
        /// controller through: the rollover network in rollover mode, else a Quadarix network. A
        /// connection change prompts only on screens that ask for it.
        /// </summary>
        public static void ShowWrongNetworkPrompt(Activity activity, bool connectionChanged)
        {
            var baseActivity = activity as BaseActivity;
            if (baseActivity == null || baseActivity.IsFinishing || (connectionChanged && !baseActivity.ShouldShowConnectionChange()))
                return;

            var appLogic = AppData.Instance.AppLogic;
            var network = AppData.Instance.GetCurrentWifiNetwork();
            if (appLogic.IsInRolloverMode ? appLogic.IsInValidRolloverState(network) : appLogic.IsConnectedToQuadarix(network))
                return;

            AppData.Instance.AppLayer.ShowNotConnectedToQuadarix();
        }
    }
}
