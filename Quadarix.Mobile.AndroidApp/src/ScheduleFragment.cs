/*
 * Edits one zone's watering schedule: whether it is enabled, how watering days are chosen
 * (individual weekdays, even or odd days, or every 1 to 10 days), the start time, per-zone
 * duration or revolutions, and which of four schedules is current. The host activity, cast to
 * IScheduleParent on attach, loads and saves; results come back through OnModelLoaded and
 * OnRevsSet, and both go through LoadModel, which redraws on the UI thread. User edits change
 * _model in place and are then sent whole through SubmitChanges. Setting a radio from code raises
 * the same CheckedChange as a tap, so each radio group has a flag that lets its handler swallow
 * exactly one event. LoadModel and UpdateCurrentItem clear that flag just before a programmatic
 * change, and the handler sets it again instead of submitting.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Quadarix.Mobile.ViewModels;
using Quadarix.Mobile.HttpClient;
using Com.Lilarcor.Cheeseknife;
using Quadarix.Mobile.Core;
using QuadaRix.Mobile.Logger;
using CircularGraph;
using Android.Graphics;
using Android.Support.V4.App;

namespace Quadarix.Mobile.AndroidApp
{
    public class ScheduleFragment : ServerChangeBaseFragment, MainActivity.IFragment
    {
        //statuses
        [InjectView(Resource.Id.statusText)]
        TextView _statusText;

        [InjectView(Resource.Id.isEnabledGroup)]
        RadioGroup _isEnabledGroup;

        [InjectView(Resource.Id.isEnabledOn)]
        RadioButton _isEnabledOn;

        [InjectView(Resource.Id.isEnabledOff)]
        RadioButton _isEnabledOff;
        

        //watering
        [InjectView(Resource.Id.wateringTypeGroup)]
        RadioGroup _wateringTypeGroup;

        [InjectView(Resource.Id.wateringTypeDays)]
        RadioButton _wateringTypeDays;

        [InjectView(Resource.Id.wateringTypeEven)]
        RadioButton _wateringTypeEven;

        [InjectView(Resource.Id.wateringTypeXDays)]
        RadioButton _wateringTypeXDays;

        [InjectView(Resource.Id.wateringTypeValue)]
        Button _wateringTypeValue;

        [InjectView(Resource.Id.startTime)]
        Button _startTime;

        [InjectView(Resource.Id.scheduleSummaryList)]
        ListView _scheduleSummaryList;

        [InjectView(Resource.Id.duration)]
        TextView _duration;

        //Switch Schedule
        [InjectView(Resource.Id.scheduleNumberContainer)]
        LinearLayout _scheduleNumberContainer;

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
        /// Index i is schedule i, as sent to ChangeScheduleNumber and compared with
        /// CurrentSchedule.
        /// </summary>
        RadioButton[] _scheduleNumbers;


        /// <summary>
        /// Host activity, set in OnAttach and null after OnDetach.
        /// </summary>
        private IScheduleParent _parent;
        /// <summary>
        /// Edited in place by the handlers and sent whole by SubmitChanges.
        /// </summary>
        private ScheduleViewModel _model;
        /// <summary>
        /// The picker currently open, kept so HandleDateChanged can unhook and dismiss it.
        /// </summary>
        private TimePickerFragment _timeFragment;
        /// <summary>
        /// While false, the next CheckedChange of the enabled group is taken as caused by code and
        /// swallowed instead of submitted; the two flags below do the same for the type and
        /// schedule-number groups.
        /// </summary>
        private bool _gotEnabledCheck;
        private bool _gotTypeCheck;
        private bool _gotScheduleNumberCheck;

        /// <summary>
        /// Row last edited through a duration or revolutions dialog; UpdateList selects it again
        /// after rebuilding the list, and it stays null until the first such edit.
        /// </summary>
        private int? _revsListPosition;

        /// <summary>
        /// Labels "1" to "10"; a picked index i is stored as every i + 1 days.
        /// </summary>
        static readonly string[] EVERY_X_DAYS = Enumerable.Range(1, 10).Select(x => x.ToString()).ToArray();

        public string GetTitle()
        {
            return Application.Context.GetString(Resource.String.schedule);
        }
      
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Throws InvalidCastException if the hosting activity does not implement
            // IScheduleParent.
            _parent = (IScheduleParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();

            _parent = null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Handlers are removed while the injected fields still point at the views, that is
            // before Cheeseknife.Reset.
            _wateringTypeGroup.CheckedChange -= HandleCheckedChange;
            _wateringTypeValue.Click -= HandleValueClick;
            _scheduleSummaryList.ItemClick -= HandleItemSelected;

            Cheeseknife.Reset(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ScheduleLayout, container, false);

            Cheeseknife.Inject(this, view);

            ShowChangeZoneFromMenu = false;
            // The load is requested as soon as a server is chosen, through the same
            // OnServerChanged used when the server changes.
            if (ShowServerSelectPrompt(false, false))
            {
                OnServerChanged();
            }

            _isEnabledGroup.CheckedChange += HandleEnabledCheckedChange;

            _scheduleNumberGroup.CheckedChange += _scheduleNumberGroup_CheckedChange;

            _wateringTypeGroup.CheckedChange += HandleCheckedChange;
            _wateringTypeValue.Click += HandleValueClick;

            _startTime.Click += HandleStartTimeClick;
            _scheduleSummaryList.ItemClick += HandleItemSelected;

            _scheduleNumbers = new RadioButton[]
            {
                _scheduleNumber0, _scheduleNumber1, _scheduleNumber2, _scheduleNumber3
            };

            return view;
        }

        void HandleEnabledCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (!_gotEnabledCheck)
            {
                _gotEnabledCheck = true;
                return;
            }

            if (_model != null)
            {
                var button = _isEnabledGroup.FindViewById<RadioButton>(e.CheckedId);
                // Any checked button other than the On one makes the schedule disabled.
                _model.IsEnabled = button == _isEnabledOn;

                SubmitChanges();
            }
        }

        /// <summary>
        /// The row position indexes SprinklerInformation directly, since UpdateList builds the
        /// adapter from that list in the same order; zones of any other type open no dialog.
        /// </summary>
        void HandleItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Show Revolutions OR Duration (watering time)
            var type = _model.SprinklerInformation.ElementAt(e.Position).ZoneType;
            if (type == Zone.Valve)
            {
                ShowSetDuration(e.Position);
            }
            else if (type == Zone.Sprinkler)
            {
                ShowSetRevolutions(e.Position);
            }
        }

        void ShowSetRevolutions(int position)
        {
            string title = string.Format(Application.Context.GetString(Resource.String.schedule_setrevolutions_format), _model.SprinklerInformation.ElementAt(position).Zone + 1);


            // Choices are 0 to 98 revolutions, so the chosen index is the revolution count; each
            // label also carries x * 0.055, e.g. 10 gives 0.55, and x == 1 uses the singular
            // format.
            string[] revs = Enumerable.Range(0, 99).Select<int, string>(x =>
                {
                    var format = x == 1 ? Application.Context.GetString(Resource.String.schedule_x1rev_format) : Application.Context.GetString(Resource.String.schedule_xrevs_format);
                    return string.Format(format, x, x * 0.055);
                }).ToArray();

            // The chosen index goes to the host for that row's zone, and the row is remembered so
            // the rebuilt list can select it again.
            AppLayer.ShowSingleChoiceDialog(Activity, title, revs, result =>
            {
                _revsListPosition = position;
                _parent.SetRevolutions(_model.SprinklerInformation.ElementAt(position).Zone, result);

            }, false);
        }

        void ShowSetDuration(int position)
        {
            // Choices are 0 to 239 minutes, so the chosen index is the minute count passed to
            // SetDuration.
            var durations = Enumerable.Range(0, 240).Select(x => HttpClient.Parser.FormatRuntimeMinutes(x)).ToArray();
            string title = string.Format(Application.Context.GetString(Resource.String.schedule_setduration_format), _model.SprinklerInformation.ElementAt(position).Zone + 1);

            AppLayer.ShowSingleChoiceDialog(Activity, title, durations, result =>
                {
                    _revsListPosition = position;
                    _parent.SetDuration(_model.SprinklerInformation.ElementAt(position).Zone, result);

                }, false);
        }

        void HandleStartTimeClick(object sender, EventArgs e)
        {
            // The picker opens at the current schedule's start time, and its result comes back
            // through HandleDateChanged.
            _timeFragment = new TimePickerFragment(_model.CurrentScheduleType.StartTime);
            _timeFragment.Show(ChildFragmentManager, "timepicker");
            _timeFragment.DateChanged += HandleDateChanged;
        }

        /// <summary>
        /// The picker is unhooked and dismissed first, so one pick is handled once; then the time
        /// is stored, the button redrawn and the whole schedule submitted.
        /// </summary>
        void HandleDateChanged(object sender, DateTimeEventArgs e)
        {
            _timeFragment.DateChanged -= HandleDateChanged;
            _timeFragment.Dismiss();
            _timeFragment = null;

            _model.CurrentScheduleType.StartTime = e.Value;
            UpdateStartTime();

            SubmitChanges();
        }

        void UpdateStartTime()
        {
            // "t" is the current culture's short time pattern, e.g. 6:30 PM or 18:30.
            _startTime.Text = _model.CurrentScheduleType.StartTime.ToString("t");
        }

        /// <summary>
        /// The dialog is chosen by the current schedule's runtime type; with a null type no branch
        /// matches and nothing opens.
        /// </summary>
        void HandleValueClick(object sender, EventArgs e)
        {
            if (_model.CurrentScheduleType is IndividualDaysWateringItem)
            {
                ShowWateringDaysMultiChoice();
            }
            else if (_model.CurrentScheduleType is EvenOddWateringItem)
            {
                ShowEvenOddChoice();
            }
            else if (_model.CurrentScheduleType is EveryXDaysWateringItem)
            {
                ShowSingleChoiceXDays();
            }
        }

        void HandleCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (!_gotTypeCheck)
            {
                _gotTypeCheck = true;
                return;
            }

            // Reset to a prompt here; UpdateCurrentItem below rewrites it from the item's Middle
            // text.
            _wateringTypeValue.Text = Application.Context.GetString(Resource.String.schedule_clicktoset);

            var button = _wateringTypeGroup.FindViewById<RadioButton>(e.CheckedId);
            if (button == _wateringTypeDays)
            {
                // A new item replaces the old one only when the type really changes, keeping start
                // time and duration. New items start with seven unchecked days, the flag true, or
                // an interval of 1; picking the current type keeps its data.
                if (!(_model.CurrentScheduleType is IndividualDaysWateringItem))
                    _model.CurrentScheduleType = new IndividualDaysWateringItem(new bool[7],
                        _model.CurrentScheduleType.StartTime, _model.CurrentScheduleType.DurationMinutes, AppData.Instance.CurrentServerId);
            }
            else if (button == _wateringTypeEven)
            {
                if (!(_model.CurrentScheduleType is EvenOddWateringItem))
                    _model.CurrentScheduleType = new EvenOddWateringItem(true,
                        _model.CurrentScheduleType.StartTime, _model.CurrentScheduleType.DurationMinutes, AppData.Instance.CurrentServerId);
            }
            else if (button == _wateringTypeXDays)
            {
                if (!(_model.CurrentScheduleType is EveryXDaysWateringItem))
                    _model.CurrentScheduleType = new EveryXDaysWateringItem(1, _model.CurrentScheduleType.StartTime, _model.CurrentScheduleType.DurationMinutes, AppData.Instance.CurrentServerId);
            }

            // UpdateCurrentItem re-checks the type radio, but the user has just checked that same
            // one, so the ids match and the flag is not cleared.
            UpdateCurrentItem();
            SubmitChanges();
        }

        void _scheduleNumberGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (!_gotScheduleNumberCheck)
            {
                _gotScheduleNumberCheck = true;
                return;
            }

            // Only the host is asked to switch; _model is not changed here, and the radios follow
            // CurrentSchedule when LoadModel next runs.
            var button = _scheduleNumberGroup.FindViewById<RadioButton>(e.CheckedId);
            for (int i = 0; i < _scheduleNumbers.Length; i++) {
                if(_scheduleNumbers[i] == button) {
                    _parent.ChangeScheduleNumber(i);
                }
            }
        }

        /// <summary>
        /// notifyStatus adds a toast with the enabled state after the redraw.
        /// </summary>
        public void OnModelLoaded(ScheduleViewModel model, bool notifyStatus)
        {
            LoadModel(model, notifyStatus);
        }

        /// <summary>
        /// Merges one zone's new data instead of reloading everything. The old entry for that zone
        /// is replaced, the list is re-sorted by zone so rows match positions again, and the
        /// schedule duration is taken from the overall run time, truncated to whole minutes (45.5
        /// becomes 45).
        /// </summary>
        public void OnRevsSet(SetRevolutionsResult information)
        {
            if (IsFragmentStateValid())
            {
                if (_model != null)
                {
                    _model.SprinklerInformation.RemoveAll(x => x.Zone == information.SprinklerInformation.Zone);
                    _model.SprinklerInformation.Add(information.SprinklerInformation);
                    _model.SprinklerInformation = _model.SprinklerInformation.OrderBy(x => x.Zone).ToList();
                    _model.CurrentScheduleType.DurationMinutes = (int)information.OverallRunTime.TotalMinutes;
                    // Redrawn without the status toast.
                    LoadModel(_model, false);
                }
            }
        }

        private void LoadModel(ScheduleViewModel model, bool notifyStatus)
        {
            // Stored even when the fragment state is invalid and nothing is drawn.
            _model = model;

            if (IsFragmentStateValid())
            {
                Activity.RunOnUiThread(() =>
                    {

                        if (_model.IsEnabled)
                        {
                            // The flag is cleared only when the checked radio will change, because
                            // checking an already checked button raises no CheckedChange, and a
                            // cleared flag would then swallow the user's next tap.
                            if (_isEnabledOff.Checked)
                            {
                                _gotEnabledCheck = false;
                            }
                            _isEnabledOn.Checked = true;
                        }
                        else
                        {
                            if (_isEnabledOn.Checked)
                            {
                                _gotEnabledCheck = false;
                            }
                            _isEnabledOff.Checked = true;
                        }

                        // The format gets an empty argument, so the label shows only its fixed
                        // text; the state is shown by the radios and, with notifyStatus, by the
                        // toast.
                        _statusText.Text = string.Format(GetString(Resource.String.schedule_status_format), "");

                        if (notifyStatus)
                        {
                            Toast.MakeText(Activity, string.Format(GetString(Resource.String.schedule_status_format), model.IsEnabled ? GetString(Resource.String.schedule_isenabled) :
                                GetString(Resource.String.schedule_isdisabled)), ToastLength.Short).Show();

                        }
                        // Sets the watering type radio with the same flag guard used above.
                        UpdateCurrentItem();
                        UpdateList();

                        if (model.CurrentScheduleType != null &&
                            model.CurrentScheduleType.ShouldToastDuration())
                        {
                            AppData.Instance.AppLayer.ShowAlert(Resources.GetString(Resource.String.schedule_maximum_duration_toast_warning));
                        }

                        //Set RadioButoons, for multiple schedules or not
                        _scheduleNumberContainer.Visibility = _model.SupportsMultipleSchedules ? ViewStates.Visible : ViewStates.Gone;
                        // Null CurrentSchedule leaves the schedule buttons as they were. As above,
                        // the flag is cleared only when the checked button will actually change.
                        if (_model.CurrentSchedule != null)
                        {
                            // E.g. CurrentSchedule 2 checks the third button and unchecks the
                            // others; a value outside 0 to 3 unchecks all of them.
                            for (int i = 0; i < _scheduleNumbers.Length; i++)
                            {
                                if (i == _model.CurrentSchedule && !_scheduleNumbers[i].Checked)
                                {
                                    _gotScheduleNumberCheck = false;
                                }
                                _scheduleNumbers[i].Checked = (i == _model.CurrentSchedule);
                            }
                        }

                    });
            }
        }

        /// <summary>
        /// A null SprinklerInformation leaves the previous list in place.
        /// </summary>
        void UpdateList()
        {
            if (_model.SprinklerInformation != null)
            {
                // The adapter is rebuilt on every load, so the saved row is selected again
                // afterwards to keep the list from showing its first rows.
                _scheduleSummaryList.Adapter = new FiveColumnTextAdapter(Activity,
                    _model.SprinklerInformation.Cast<IFiveColumnData>().ToList());

                if (_revsListPosition != null)
                    _scheduleSummaryList.SetSelection((int)_revsListPosition);
            }
    
        }

        /// <summary>
        /// A null CurrentScheduleType changes nothing on screen.
        /// </summary>
        void UpdateCurrentItem()
        {
            if (_model.CurrentScheduleType != null)
            {
                _wateringTypeValue.Text = _model.CurrentScheduleType.Middle;
                _duration.Text = _model.CurrentScheduleType.DurationFormatted;
                UpdateStartTime();

                if (_model.CurrentScheduleType is IndividualDaysWateringItem)
                {
                    // Ids are compared before checking, for the same one-event rule as in
                    // LoadModel.
                    if (_wateringTypeGroup.CheckedRadioButtonId != _wateringTypeDays.Id)
                    {
                        _gotTypeCheck = false;
                    }
                    _wateringTypeDays.Checked = true;
                }
                else if (_model.CurrentScheduleType is EvenOddWateringItem)
                {
                    if (_wateringTypeGroup.CheckedRadioButtonId != _wateringTypeEven.Id)
                    {
                        _gotTypeCheck = false;
                    }
                    _wateringTypeEven.Checked = true;
                }
                else if (_model.CurrentScheduleType is EveryXDaysWateringItem)
                {
                    if (_wateringTypeGroup.CheckedRadioButtonId != _wateringTypeXDays.Id)
                    {
                        _gotTypeCheck = false;
                    }
                    _wateringTypeXDays.Checked = true;
                }
            }
        }

        void ShowWateringDaysMultiChoice()
        {
            // The current DaysToWater array seeds the checked items; the result replaces it before
            // the redraw and the submit.
            AppLayer.ShowMultipleChoiceDialogFinished(Activity, Activity.GetString(Resource.String.schedule_choose_format),
                Activity.Resources.GetStringArray(Resource.Array.individual_days),
                ((IndividualDaysWateringItem)_model.CurrentScheduleType).DaysToWater,
                result =>
            {
                ((IndividualDaysWateringItem)_model.CurrentScheduleType).DaysToWater = result;

                UpdateCurrentItem();
                SubmitChanges();
            });
        }

        void ShowEvenOddChoice()
        {
            // Index 1, the second entry, sets WaterOddDays and index 0 clears it.
            AppLayer.ShowSingleChoiceDialog(
                Activity,
              Activity.GetString(Resource.String.schedule_choose_format),
               Activity.Resources.GetStringArray(Resource.Array.even_or_odd),
               result =>
            {
                ((EvenOddWateringItem)_model.CurrentScheduleType).WaterOddDays = result == 1;

                UpdateCurrentItem();
                SubmitChanges();
            }, false);
        }

        void ShowSingleChoiceXDays()
        {
            // The picked index is stored plus one, e.g. "3" at index 2 stores 3.
            AppLayer.ShowSingleChoiceDialog(Activity,
                Activity.GetString(Resource.String.schedule_choose_format_everyxdays),
                EVERY_X_DAYS,
                result =>
                {
                    ((EveryXDaysWateringItem)_model.CurrentScheduleType).WaterEveryXDays = result + 1;

                    UpdateCurrentItem();
                    SubmitChanges();
                }, false);
        }

        /// <summary>
        /// This override and ZoneChanged both reload through the host and differ only in where the
        /// zone comes from.
        /// </summary>
        protected override void OnServerChanged()
        {
            _parent.LoadSchedule(AppData.Instance.AppLogic.CurrentServer, AppData.Instance.CurrentZone);
        }

        protected override void ZoneChanged(int id)
        {
            _parent.LoadSchedule(AppData.Instance.AppLogic.CurrentServer, id);
        }

        /// <summary>
        /// Empty; row taps are handled through ItemClick in HandleItemSelected.
        /// </summary>
        public void OnNothingSelected(AdapterView parent)
        {
        }

        /// <summary>
        /// Sends the whole current schedule type and the enabled state in one call, whichever field
        /// changed; nothing is sent before a model has loaded or while detached.
        /// </summary>
        void SubmitChanges()
        {
            if (_model == null || _parent == null) return;

            _parent.SetCurrentSchedule(_model.CurrentScheduleType, _model.IsEnabled);
        }
    }
}
