/*
 * Shows and drives manual control of one zone: running it on, blowing it out (flush), switching it
 * off, and picking a schedule number. The host activity is cast to IManualParent on attach and
 * does all loading and submitting. The fragment asks it for data in OnCreateView and on zone
 * change, and the host hands results back through OnModelLoaded, OnSubmitSuccess and
 * OnExitProgrammingSuccess. Each of these goes through LoadModel, which stores the model and, on
 * the UI thread, redraws the radios and labels and starts a 30-second timer whose ticks ask the
 * host to check the manual status again. The timer is disabled in OnPause and released in
 * OnDestroy.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Com.Lilarcor.Cheeseknife;
using Quadarix.Mobile.ViewModels;
using System.Timers;
using Quadarix.Mobile.Core;
using QuadaRix.Mobile.Logger;
using Fragment = Android.Support.V4.App.Fragment;
using Quadarix.Mobile.HttpClient;

namespace Quadarix.Mobile.AndroidApp
{
    public class ManualFragment : ServerChangeBaseFragment, MainActivity.IFragment
    {

        [InjectView(Resource.Id.powerOnOffGroup)]
        RadioGroup _enabledGroup;

        [InjectView(Resource.Id.isEnabledOn)]
        RadioButton _isEnabledOn;

        [InjectView(Resource.Id.isEnabledOff)]
        RadioButton _isEnabledOff;

        [InjectView(Resource.Id.runTime)]
        TextView _runTime;

        [InjectView(Resource.Id.blowOutGroup)]
        RadioGroup _flushGroup;

        [InjectView(Resource.Id.blowOutOn)]
        RadioButton _flushOn;

        [InjectView(Resource.Id.blowOutOff)]
        RadioButton _flushOff;

        [InjectView(Resource.Id.currentZone)]
        TextView _currentZone;

        [InjectView(Resource.Id.currentZoneBlowout)]
        TextView _currentZoneBlowout;

        //Schedule Numbers
        [InjectView(Resource.Id.scheduleNumberGroup)]
        RadioGroup _scheduleNumberGroup;

        [InjectView(Resource.Id.scheduleNumber0)]
        RadioButton _scheduleNumber0;

        [InjectView(Resource.Id.scheduleNumber1)]
        RadioButton _scheduleNumber1;

        [InjectView(Resource.Id.scheduleNumber2)]
        RadioButton _scheduleNumber2;

        [InjectView(Resource.Id.scheduleNumber3)]
        RadioButton _scheduleNumber3;

        /// <summary>
        /// Filled in OnCreateView in button order, so index i is the schedule number submitted for
        /// button i and compared with the model's ScheduleNumber.
        /// </summary>
        RadioButton[] _scheduleNumbers;

        /// <summary>
        /// A System.Timers timer, so Elapsed fires on a pool thread, not the UI thread; it is
        /// created disabled and enabled only once a model exists.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Host activity, set in OnAttach and null after OnDetach.
        /// </summary>
        private IManualParent _parent;
        /// <summary>
        /// Last model the host delivered; null until the first load, and the On, Off and flush taps
        /// and the timer send nothing while it is null.
        /// </summary>
        private ManualViewModel _model;

        /// <summary>
        /// Read through Application.Context rather than the fragment, so no attached activity is
        /// needed for the title.
        /// </summary>
        public string GetTitle()
        {
            return Application.Context.GetString(Resource.String.manual);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ShowOnlySprinklerZones = false;

            // Without this, OnCreateOptionsMenu is not called and ManualMenu is not shown.
            HasOptionsMenu = true;

            _timer = new Timer();
            _timer.Elapsed += HandleTimerCallback;
            _timer.Interval = 30 * 1000;//30s
            // Starts disabled; OnResume and LoadModel enable it only once _model is set.
            _timer.Enabled = false;
        }

        /// <summary>
        /// Runs on a pool thread every 30 seconds and asks for nothing until a model has loaded;
        /// the status check itself is posted to the UI thread.
        /// </summary>
        void HandleTimerCallback(object source, ElapsedEventArgs e)
        {
            // The fragment can be detached on the UI thread at any time, so Activity is read once
            // and _parent is checked again where it is used.
            var activity = Activity;
            if (_model != null && _parent != null && activity != null)
            {
                activity.RunOnUiThread(() => { if (_parent != null) _parent.CheckManualStatus(); });
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            // Stops the polling while the fragment is paused; OnResume restarts it.
            if(_timer != null) _timer.Enabled = false;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Before the first load _model is null and polling stays off; LoadModel starts it when
            // the model arrives.
            if (_timer != null && _model != null)
            {
                _timer.Enabled = true;
                _timer.Start();
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.ManualMenu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Throws InvalidCastException if the hosting activity does not implement
            // IManualParent.
            _parent = (IManualParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();

            // Cleared so the timer callback stops asking the host once the fragment is detached.
            _parent = null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Undoes the view injection from OnCreateView, which injects again from the newly
            // inflated layout.
            Cheeseknife.Reset(this);

            // The timer is only stopped here and dropped in OnDestroy, its counterpart of
            // OnCreate, so a view recreated without OnCreate still polls.
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_timer != null)
            {
                // Unhooks the handler before dropping the timer so the timer no longer references
                // this fragment.
                _timer.Elapsed -= HandleTimerCallback;
                _timer = null;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.ManualLayout, container, false);

            Cheeseknife.Inject(this, view);

            // Cleared so no layout text shows before the first model arrives; UpdateUI fills it.
            _runTime.Text = string.Empty;

            // Click, unlike CheckedChange, fires only on user taps, so the Check calls in UpdateUI
            // send nothing; all four radios share one handler that tells them apart by sender.
            _isEnabledOn.Click += RadioButtonClicked;
            _isEnabledOff.Click += RadioButtonClicked;
            _flushOn.Click += RadioButtonClicked;
            _flushOff.Click += RadioButtonClicked;

            _scheduleNumbers = new RadioButton[]{ _scheduleNumber0, _scheduleNumber1, _scheduleNumber2, _scheduleNumber3 };
            for (int i = 0; i < _scheduleNumbers.Length; i++)
            {
                _scheduleNumbers[i].Click += RadioButtonClicked;
            }

            // Both prompts must report true; the && skips the zone prompt entirely when the server
            // prompt returns false.
            if (ShowServerSelectPrompt(false, true) && ShowZoneSelectPrompt(false))
            {
                _parent.LoadManualData(AppData.Instance.CurrentZone);
            }

            return view;
        }

        void RadioButtonClicked(object sender, EventArgs e)
        {
            // Start commands go out only when the zone is Off, and Off goes out only when it is
            // not. Taps that match the current state, or come before the data has loaded, send
            // nothing, and the next load puts the radios back as they were.
            if (sender == _flushOn) 
            {
                // With the zone Watering, a tap on flush On sends nothing, because a start is only
                // sent from Off.
                if (_model != null && _model.ZonePositionStatus == ZonePositionStatus.Off)
                {
                    _parent.SubmitChange(_model, ManualRun.OpenValve);
                }
            }    
            else if(sender == _isEnabledOn) 
            {
                if (_model != null && _model.ZonePositionStatus == ZonePositionStatus.Off)
                { 
                    _parent.SubmitChange(_model, ManualRun.On);
                }
            }
            else if (sender == _flushOff || sender == _isEnabledOff) 
            {
                if (_model != null && _model.ZonePositionStatus != ZonePositionStatus.Off)
                {
                    _parent.SubmitChange(_model, ManualRun.Off);
                }
            }
            else 
            {
                // A schedule button tap is always submitted by its index, even when that schedule
                // is already checked.
                for (int i = 0; i < _scheduleNumbers.Length; i++) {
                    if (sender == _scheduleNumbers[i]) {
                        _parent.SubmitScheduleNumberChange(i);
                    }
                }
            }
        }

        void SubmitChange(ManualRun runMode)
        {
            if (_model == null || _parent == null) return;

            _parent.SubmitChange(_model, runMode);
        }

        /// <summary>
        /// Must run on the UI thread with the view present and a model set; LoadModel calls it that
        /// way.
        /// </summary>
        void UpdateUI()
        {
            // Watering checks On and Flush checks blow-out. Every other status shows both groups
            // off.
            if (_model.ZonePositionStatus == ZonePositionStatus.Watering ||
                _model.ZonePositionStatus == ZonePositionStatus.Flush)
            {
                // In this branch each group's other radio covers the other status, e.g. Flush
                // gives isEnabledOff together with blowOutOn.
                _enabledGroup.Check(_model.ZonePositionStatus == ZonePositionStatus.Watering ? Resource.Id.isEnabledOn : Resource.Id.isEnabledOff);
                _flushGroup.Check(_model.ZonePositionStatus == ZonePositionStatus.Flush ? Resource.Id.blowOutOn : Resource.Id.blowOutOff);
            }
            else
            {
                _enabledGroup.Check(Resource.Id.isEnabledOff);
                _flushGroup.Check(Resource.Id.blowOutOff);
            }

            // A null ScheduleNumber or a single-schedule model leaves the buttons as they are;
            // otherwise only the button whose index equals ScheduleNumber is checked, e.g. 2
            // checks the third, and a number outside 0 to 3 checks none.
            if (_model.ScheduleNumber != null  && _model.SupportsMultipleSchedules) {
                for (int i = 0; i < _scheduleNumbers.Length; i++)
                {
                    _scheduleNumbers[i].Checked = (i == _model.ScheduleNumber);
                }
            }

            // The schedule row and its divider are looked up from View, not injected, and Gone
            // makes them take no space.
            View.FindViewById<View>(Resource.Id.scheduleNumberContainer).Visibility = _model.SupportsMultipleSchedules ? ViewStates.Visible : ViewStates.Gone;
            View.FindViewById<View>(Resource.Id.dividerKeepOn).Visibility = _model.SupportsMultipleSchedules ? ViewStates.Visible : ViewStates.Gone;

            // Model zones are zero-based, so zone 0 is shown as 1.
            _currentZone.Text = string.Format(Application.Context.GetString(Resource.String.manual_currentzone_format), _model.Zone + 1);
            _currentZoneBlowout.Text = string.Format(Application.Context.GetString(Resource.String.manual_currentzoneblowout_format), _model.Zone + 1);
            // Days are folded into the hours, so a run of 25:10 shows as 25:10.
            _runTime.Text = string.Format(GetString(Resource.String.manual_runtime_format), Common.Utils.GetRunTimeDisplay((int)_model.RunTime.TotalMinutes));

            RefreshMenu();
        }

        /// <summary>
        /// LoadModel posts the redraw to the UI thread, so the host may call this from any thread.
        /// </summary>
        public void OnModelLoaded(ManualViewModel model)
        {
            LoadModel(model);
        }

        public void OnSubmitSuccess(ManualViewModel model)
        {
            LoadModel(model);
            // The alert text is chosen from model.IsOn and is shown even when the fragment state
            // is invalid and the redraw was skipped.
            AppData.Instance.AppLayer.ShowAlert(string.Format(Application.Context.GetString(Resource.String.manual_setonoffstatus), model.IsOn ? Application.Context.GetString(Resource.String.schedule_isenabled) : Application.Context.GetString(Resource.String.schedule_isdisabled)));
        }

        public void OnExitProgrammingSuccess()
        {
            // Without a model there is nothing to redraw; otherwise the status is set to Off
            // locally, with no reload from the host, and both groups redraw as off.
            if(_model == null) return;

            _model.ZonePositionStatus = ZonePositionStatus.Off;
            LoadModel(_model);
        }

        void LoadModel(ManualViewModel model)
        {
            // Stored even when it cannot be drawn, so OnResume can still start polling and the
            // next load draws it.
            _model = model;

            if (IsFragmentStateValid())
            {
                // Posted to the UI thread because UpdateUI touches views and this may be called
                // from elsewhere.
                Activity.RunOnUiThread(() =>
                    {
                        UpdateUI();
                        // Rebuilds the options menu so it reflects the new model.
                        Activity.InvalidateOptionsMenu();

                        // Polling first starts here, since OnResume skips it while _model is null.
                        if (_timer != null && _model != null)
                        {
                            _timer.Enabled = true;
                            _timer.Start();
                        }
                    });
            }
        }

        /// <summary>
        /// Called by the base class with the newly chosen zone id; nothing is requested while
        /// detached.
        /// </summary>
        protected override void ZoneChanged(int id)
        {
            if (_parent != null)
            {
                _parent.LoadManualData(id);
            }
        }
    }
}
