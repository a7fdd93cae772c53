/*
 * Base for fragments that reports whether the fragment is still added to a live activity, and on
 * each resume calls BaseActivity.ShowWrongNetworkPrompt with false.
 */
using Quadarix.Mobile.Core;
using Android.Support.V4.App;

namespace Quadarix.Mobile.AndroidApp
{
    public abstract class BaseAuthenticatedFragment : Fragment
    {
        protected bool IsFragmentStateValid()
        {
            return IsAdded && Activity != null && !Activity.IsFinishing;
        }

        public override void OnResume()
        {
            base.OnResume();
            BaseActivity.ShowWrongNetworkPrompt(Activity, false);
        }
    }
}
