/*
 * Implements the Android side of the app's UI and device services: progress and countdown dialogs,
 * toasts, alert prompts with one to three buttons, vibration, a wake lock, string lookup by
 * resource name and opening a browser. Each instance works against the Activity last passed to
 * UpdateContext. Most UI methods return early when no Activity is set and post their work to its
 * UI thread. The _dialog, _countdownDialog, _errorDialog and _notConnectedDialog fields each hold
 * one dialog, and showing a new one first dismisses the one the field still holds. The countdown
 * uses a thread-pool timer whose ticks hop back to the UI thread to advance the bar and finally
 * run the caller's callback.
 */
using System;

using Android.Content;
using Android.OS;
using Android.App;
using Android.Support.V7.App;
using Android.Widget;
using Android.Net;
using Android.Views;
using Android.Util;
using Quadarix.Mobile.Core;
using Quadarix.Mobile;
using DSoft.Messaging;
using Android.Runtime;
using QuadaRix.Mobile.Logger;
using Quadarix.Mobile.ViewModels;
using WifiPicker;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Quadarix.Mobile.AndroidApp
{
    public class AppLayer : IApplicationLayer, ITranslator
    {
        /// <summary>
        /// The Activity that every dialog and UI-thread post uses; it changes only through
        /// UpdateContext.
        /// </summary>
        Activity _activity;
        ProgressDialog _dialog;
        ProgressDialog _countdownDialog;
        AlertDialog _errorDialog;
        AlertDialog _notConnectedDialog;
        AlertDialog _unknownErrorDialog;
        private PowerManager.WakeLock _wakelock;
        /// <summary>
        /// Drives the countdown dialog. It fires on a thread-pool thread, so its handler posts back
        /// to the UI thread before touching any view.
        /// </summary>
        System.Threading.Timer _timer;
        /// <summary>
        /// Static, so all instances share one lock around the wake lock, although each instance has
        /// its own _wakelock field.
        /// </summary>
        static readonly object _wakeObj = new object();

        public void UpdateContext(Activity activity)
        {
            _activity = activity;
        }

        public void ShowWaitProgress(int seconds, Action completedCallback)
        {
            // With no live Activity nothing is shown and completedCallback is never run.
            if (_activity == null || _activity.IsFinishing)
                return;
            
            _activity.RunOnUiThread(() =>
                {
                    // Tears down any earlier countdown, its timer and the plain progress dialog,
                    // so only the new countdown is visible.
                    if (_countdownDialog != null)
                    {
                        _countdownDialog.Dismiss();
                        _countdownDialog.Dispose();
                        _countdownDialog = null;
                    }

                    if (_timer != null)
                    {
                        _timer.Dispose();
                        _timer = null;
                    }

                    if (_dialog != null)
                    {
                        DismissProgressDialog();
                    }

                    _countdownDialog = new ProgressDialog(_activity);
                    _countdownDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                    _countdownDialog.SetMessage(string.Format(Application.Context.GetString(Resource.String.progress_rebooting), seconds));
                    _countdownDialog.SetProgressNumberFormat(string.Format (Application.Context.GetString (Resource.String.progress_percent_format), seconds.ToString ()));
                    _countdownDialog.SetProgressPercentFormat(null);
                    _countdownDialog.SetCancelable(false);                   
                    _countdownDialog.Indeterminate = false;
                    // Max equals seconds, so each one-second tick moves the bar one step; for 30
                    // seconds the bar is full after 30 ticks.
                    _countdownDialog.Max = seconds;
                    _countdownDialog.Show();

                    // The wrapper carries the callback and the counters to the tick handler; the
                    // first tick comes after 1000 ms and the next ones every 1000 ms.
                    _timer = new System.Threading.Timer(HandleSecondTickProgressDialog, new SecondTickWrapper { Action = completedCallback, MaxDelay = seconds, Count = 0 }, 1000, 1000);
                }
            );
        }

        /// <summary>
        /// Runs on a timer thread once per second. With seconds = 3 the bar shows 1, 2 and 3. On
        /// the fourth tick Count is 4, which is greater than 3, so the dialog closes, the timer
        /// stops and the callback runs about one second after the bar filled.
        /// </summary>
        void HandleSecondTickProgressDialog(object state)
        {
            SecondTickWrapper wrapper = (SecondTickWrapper)state;
            wrapper.Count++;

            // Without a live Activity nothing can be posted to the UI thread, so the timer stops
            // here and the callback is not run.
            if (_activity == null || _activity.IsFinishing)
            {
                _timer?.Dispose();
                _timer = null;
                return;
            }

            _activity.RunOnUiThread(() =>
                {
                    if (_countdownDialog != null && _countdownDialog.IsShowing)
                    {
                        if (wrapper.Count > wrapper.MaxDelay)
                        {
                            _countdownDialog.Dismiss();
                            _countdownDialog.Dispose();
                            _countdownDialog = null;

                            // The timer and dialog are cleared before the callback runs, so a
                            // callback that starts a new countdown finds nothing stale to tear
                            // down.
                            _timer.Dispose();
                            _timer = null;

                            if (wrapper.Action != null)
                                wrapper.Action();

                            wrapper.Count = 0; // reset in case this timer fires again
                        }
                        else
                        {
                            _countdownDialog.Progress = wrapper.Count;
                        }
                    }
                    else
                    {
                        // The countdown dialog is gone, so its timer stops too.
                        _timer?.Dispose();
                        _timer = null;
                    }
                }
            );
        }

        /// <summary>
        /// Reuses the visible progress dialog and only changes its text. Otherwise it opens a new
        /// one, and only in that case does cancelable take effect.
        /// </summary>
        public void UpdateProgressText(string newMessage, bool cancelable = false)
        {
            if (_activity == null || _activity.IsFinishing)
                return;

            _activity.RunOnUiThread(() =>
                {
                    if (_dialog != null && _dialog.IsShowing)
                    {
                        _dialog.SetMessage(newMessage);
                    }
                    else
                    {
                        ShowProgressDialog(newMessage, cancelable);
                    }
                }
            );
        }

        public void ShowAlert(string message)
        {
            if (_activity == null)
                return;

            _activity.RunOnUiThread(() =>
                {
                    Toast.MakeText(_activity, message, ToastLength.Long).Show();
                }
            );
        }

        public bool IsNetworkAvailable()
        {
            // Unlike the dialog methods this does not check _activity, so UpdateContext must have
            // been called first. It returns true only when an active network reports itself
            // connected, which says nothing about whether a given host can be reached.
            ConnectivityManager connectivityManager = (ConnectivityManager)_activity.GetSystemService(Context.ConnectivityService);
            return connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnected;
        }

        public void ShowProgressDialog(string message, bool cancel = false)
        {
            RunOnUiThread(() =>
                {
                    // The Activity is checked inside the post, so an Activity that started
                    // finishing after the call was queued is still caught.
                    if (_activity == null || _activity.IsFinishing)
                        return;

                    if (_dialog != null)
                    {
                        _dialog.Dismiss();
                        _dialog.Dispose();
                        _dialog = null;
                    }

                    _dialog = new ProgressDialog(_activity);
                    _dialog.SetMessage(message);
                    _dialog.SetCancelable(cancel);
                    // cancel controls both the back button and touches outside the dialog.
                    _dialog.SetCanceledOnTouchOutside(cancel);
                    _dialog.Show();
                }
            );
        }

        /// <summary>
        /// Dismisses the dialog but keeps the reference. UpdateProgressText then sees IsShowing as
        /// false and builds a fresh dialog, and ShowProgressDialog disposes the old object.
        /// </summary>
        public void DismissProgressDialog()
        {
            RunOnUiThread(() =>
                {
                    if (_dialog != null)
                        _dialog.Dismiss();
                }
            );
        }

        public void ShortVibrate()
        {
            Vibrator v = (Vibrator)Application.Context.GetSystemService(Context.VibratorService);

            // Vibrates for 500 ms, and only on devices that report a vibrator.
            if (v.HasVibrator)
            {
                v.Vibrate(500);
            }
        }

        public void ShowPromptWithOneOption(string title, string message, string buttonText, Action okSelectedAction = null, bool cancelable = false)
        {
            if (_activity == null)
                return;

            // The builder is set up on the calling thread. Only Create and Show run on the UI
            // thread, after checking that the Activity is not finishing. Pressing the button runs
            // okSelectedAction when one is given, and the dialog closes either way.
            var dlg = new AlertDialog.Builder(_activity);
            dlg.SetCancelable(cancelable);
            dlg.SetTitle(title);
            dlg.SetMessage(message);
            dlg.SetPositiveButton(buttonText, (sender, e) =>
                {
                    if (okSelectedAction != null)
                        okSelectedAction();
                }
            );

            _activity.RunOnUiThread(() =>
                {
                    if (!_activity.IsFinishing)
                        dlg.Create().Show();
                }
            );
        }

        /// <summary>
        /// Same setup as ShowPromptWithOneOption, but it returns the builder without showing it, or
        /// null when there is no Activity, so the caller creates the dialog and can keep a
        /// reference to it.
        /// </summary>
        public AlertDialog.Builder ShowPrompWithOneOptionDialog(string title, string message, string buttonText, Action okSelectedAction = null, bool cancelable = false)
        {
            if (_activity == null)
                return null;

            var dlg = new AlertDialog.Builder(_activity);
            dlg.SetCancelable(cancelable);
            dlg.SetTitle(title);
            dlg.SetMessage(message);
            dlg.SetPositiveButton(buttonText, (sender, e) =>
                {
                    if (okSelectedAction != null)
                        okSelectedAction();
                }
            );

            return dlg;
        }

        public void ShowPromptWithTwoOptions(string title, string message, string firstText, string secondText, Action firstAction = null, Action secondAction = null, bool cancelable = false)
        {
            if (_activity == null)
                return;

            var dlg = new AlertDialog.Builder(_activity);
            dlg.SetCancelable(cancelable);

            // A null or empty title moves the message into the title slot, so the dialog shows one
            // heading and no body text.
            if (!string.IsNullOrEmpty(title))
            {
                dlg.SetTitle(title);
                dlg.SetMessage(message);
            }
            else
            {
                dlg.SetTitle(message);
            }

            // firstText becomes the positive button and secondText the negative one.
            dlg.SetPositiveButton(firstText, (sender, e) =>
                {
                    if (firstAction != null)
                        firstAction();
                }
            );

            dlg.SetNegativeButton(secondText, (sender, e) =>
                {
                    if (secondAction != null)
                        secondAction();
                }
            );

            _activity.RunOnUiThread(() =>
                {
                    if (!_activity.IsFinishing)
                        dlg.Create().Show();
                }
            );
        }

        public void ShowPromptWithThreeOptions(string title, string message, string firstText, string secondText, string thirdText,
            Action firstAction = null, Action secondAction = null, Action thirdAction = null, bool cancelable = false)
        {
            if (_activity == null)
                return;

            var dlg = new AlertDialog.Builder(_activity);
            dlg.SetCancelable(cancelable);

            if (!string.IsNullOrEmpty(title))
            {
                dlg.SetTitle(title);
                dlg.SetMessage(message);
            }
            else
            {
                dlg.SetTitle(message);
            }

            // The buttons map first to positive, second to neutral and third to negative.
            dlg.SetPositiveButton(firstText, (sender, e) =>
                {
                    if (firstAction != null)
                        firstAction();
                }
            );

            dlg.SetNeutralButton(secondText, (sender, e) =>
                {
                    if (secondAction != null)
                        secondAction();
                }
            );

            dlg.SetNegativeButton(thirdText, (sender, e) =>
                {
                    if (thirdAction != null)
                        thirdAction();
                }
            );

            _activity.RunOnUiThread(() =>
                {
                    if (!_activity.IsFinishing)
                        dlg.Create().Show();
                }
            );

        }

        public void ShowErrorDialog(string title, string message, string firstText, Action firstAction = null)
        {
            if (_activity == null)
                return;


            // Error dialogs are never cancelable, so the user has to press the button. The outer
            // post dismisses any earlier error dialog. The inner post creates and shows the new
            // one only while the Activity is not finishing.
            RunOnUiThread(() =>
                {
                    if (_errorDialog != null)
                    {
                        _errorDialog.Dismiss();
                        _errorDialog = null;
                    }

                    var dlg = new AlertDialog.Builder(_activity);
                    dlg.SetCancelable(false);

                    if (!string.IsNullOrEmpty(title))
                    {
                        dlg.SetTitle(title);
                        dlg.SetMessage(message);
                    }
                    else
                    {
                        dlg.SetTitle(message);
                    }

                    dlg.SetPositiveButton(firstText, (sender, e) =>
                    {
                        if (firstAction != null)
                            firstAction();

                        // Cleared on press, so a later call has no closed dialog left to dismiss.
                        _errorDialog = null;
                    }
                    );

                    _activity.RunOnUiThread(() =>
                    {
                        if (!_activity.IsFinishing)
                        {
                            _errorDialog = dlg.Create();
                            _errorDialog.Show();
                        }
                    }
                    );

                }
            );

        }

        public void RunOnUiThread(Action actionToInvoke)
        {
            // When no Activity is set the action is dropped without running.
            if (_activity == null)
                return;

            _activity.RunOnUiThread(actionToInvoke);
        }

        public void OpenBrowser(string url)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            try
            {
                // When no app handles the ACTION_VIEW intent, StartActivity throws
                // ActivityNotFoundException and a one-button prompt with the faq_error strings is
                // shown instead.
                _activity.StartActivity(intent);
            }
            catch (ActivityNotFoundException e)
            {
                ShowPromptWithOneOption(Application.Context.GetString(Resource.String.faq_error_title), Application.Context.GetString(Resource.String.faq_error_message), Application.Context.GetString(Resource.String.done));
            }
        }

        public void LockScreenFromSleeping()
        {
            lock (_wakeObj)
            {
                // Any earlier wake lock is released first, so repeated calls hold at most one. A
                // partial wake lock keeps the CPU running but lets the screen turn off.
                ReleaseWakeLock();

                var pm = (PowerManager)Application.Context.GetSystemService(Context.PowerService);
                _wakelock = pm.NewWakeLock(WakeLockFlags.Partial, "quadarix");
                _wakelock.Acquire();
            }
        }

        private void ReleaseWakeLock()
        {
            // This is taken again when called from LockScreenFromSleeping; C# monitors are
            // re-entrant, so the nested lock does not block.
            lock (_wakeObj)
            {
                if (_wakelock != null)
                {
                    _wakelock.Release();
                    _wakelock.Dispose();
                    _wakelock = null;
                }
            }
        }

        public void UnlockScreenFromSleeping()
        {
            ReleaseWakeLock();
        }


        /// <summary>
        /// Static, so it uses the activity passed in rather than _activity. Tapping an item passes
        /// its index to callback and closes the list, and the negative button only closes it.
        /// </summary>
        public static void ShowSingleChoiceDialog(Activity activity, string title, string[] options, Action<int> callback, bool cancelable = false)
        {
            var builder = new AlertDialog.Builder(activity);
            builder.SetTitle(title);

            builder.SetItems(options, (o, e) =>
                {
                    callback(e.Which);
                }
            );

            builder.SetNegativeButton(Application.Context.GetString(Resource.String.ok), delegate(object o, DialogClickEventArgs e){});

            activity.RunOnUiThread(() =>
                {
                    builder.Create();
                    builder.Show();
                }
            );
        }

        public static void ShowMultipleChoiceDialog(Activity activity, string title, string[] options, bool[] selected, Action<bool[]> callback)
        {
            var builder = new AlertDialog.Builder(activity);
            builder.SetTitle(title);

            // The selected array is changed in place on every toggle and passed to callback each
            // time, so the caller sees each change as it happens. The positive button only closes
            // the dialog.
            builder.SetMultiChoiceItems(options, selected,
                (o, e) =>
                {
                    selected[e.Which] = e.IsChecked;

                    if (callback != null)
                        callback(selected);
                }
            );

            builder.SetPositiveButton(activity.GetString(Resource.String.done), delegate(object sender, DialogClickEventArgs e){});

            activity.RunOnUiThread(() =>
                {
                    builder.Create();
                    builder.Show();
                }
            );
        }

        public static void ShowMultipleChoiceDialogFinished(Activity activity, string title, string[] options, bool[] selected, Action<bool[]> callback)
        {
            var builder = new AlertDialog.Builder(activity);
            builder.SetTitle(title);

            // Toggles change selected in place, but callback runs only when the yes button is
            // pressed. If the dialog is closed any other way, the caller's array keeps the changes
            // and no callback runs.
            builder.SetMultiChoiceItems(options, selected,
                (o, e) =>
                {
                    selected[e.Which] = e.IsChecked;
                }
            );

            builder.SetPositiveButton(activity.GetString(Resource.String.yes), (sender, e)=>
            {
                if (callback != null)
                    callback(selected);
            });

            activity.RunOnUiThread(() =>
                {
                    builder.Create();
                    builder.Show();
                }
            );
        }

        #region ITranslator Implementation

        /// <summary>
        /// Treats key as the name of a string resource in the app package. GetIdentifier returns 0
        /// for an unknown name, and GetString then throws Resources.NotFoundException.
        /// </summary>
        public string GetTranslation(string key)
        {
            return GetStringResourceByName(key);
        }

        private string GetStringResourceByName(string name)
        {
            String packageName = Application.Context.PackageName;
            int resId = Application.Context.Resources.GetIdentifier(name, "string", packageName);
            return Application.Context.Resources.GetString(resId);
        }

        #endregion

        public void ShowNotConnectedToQuadarix()
        {
            RunOnUiThread(() =>
                {
                    if (_notConnectedDialog != null)
                    {
                        // user already sees this alert
                        _notConnectedDialog.Dismiss();
                        _notConnectedDialog = null;
                    }

                    // Builds the dialog from the returned builder instead of using
                    // ShowPromptWithOneOption, so the field can hold it for the next call to
                    // dismiss. The dialog is cancelable, and its button opens the Wi-Fi settings.
                    _notConnectedDialog = this.ShowPrompWithOneOptionDialog(
                        Application.Context.GetString(Resource.String.not_connected_title),
                        Application.Context.GetString(Resource.String.not_connected_message),
                        Application.Context.GetString(Resource.String.not_connected_view_settings),
                        () =>
                        {
                            WifiPicker.WifiPicker.ShowWifiSettings(_activity);
                            _notConnectedDialog = null;
                        }, true
                    ).Create();
                    _notConnectedDialog.Show();
                }
            );
        }

        public void ShowUnknownError()
        {
            // Shows the same dialog as ShowNotConnectedToQuadarix.
            ShowNotConnectedToQuadarix();
        }
    }
}
