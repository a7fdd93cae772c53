/*
 * Drives the editing screen for one zone's saved points, made up of a list, a graph and buttons
 * for distance, rotation and save or insert. User actions go to the hosting activity through
 * IZoneParent. The activity reports results back through the On...Success methods, which update
 * _model and call RefreshList to redraw. _parent exists only between OnAttach and OnDetach, and
 * _model only after OnModelLoaded, so most actions first check IsAvailable. The rotate button's
 * hold callbacks share _shouldDoPositionCheck with position updates, which clear it once the
 * reported angle matches a saved point.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Quadarix.Mobile.Common;
using Quadarix.Mobile.ViewModels;
using Quadarix.Mobile.Core;
using Com.Lilarcor.Cheeseknife;
using Quadarix.Mobile.HttpClient;

namespace Quadarix.Mobile.AndroidApp
{
	public class ZoneFragment : ServerChangeBaseFragment, MainActivity.IFragment
	{
		/// <summary>
		/// Dialog choices for the row that is the current position: result 0 goes to it and result
		/// 1 deletes it. The strings are read once from the application context when the class is
		/// first used.
		/// </summary>
		private readonly static string[] LIST_OPTION_SELECTED = 
			new string[] {
			Application.Context.GetString (Resource.String.list_options_go_to_position),
			Application.Context.GetString (Resource.String.list_options_delete_position)
		};

		/// <summary>
		/// Rows other than the current position only get the go-to choice, so result 1 cannot come
		/// back for them.
		/// </summary>
		private readonly static string[] LIST_OPTION_NO_SELECTION = 
			new string[] {
			Application.Context.GetString (Resource.String.list_options_go_to_position)
		};

		#region fragment setup

		[InjectView(Resource.Id.graphView)]
		ZoneSprinklerGraph _graphView;

		[InjectView(Resource.Id.list)]
		ListView _listview;

		[InjectView(Resource.Id.increment)]
		Button _increment;

		[InjectView(Resource.Id.decrement)]
		Button _decrement;

		[InjectView(Resource.Id.rotateButton)]
		Button _rotateButton;

		[InjectView(Resource.Id.currentDistanceText)]
		TextView _currentDistanceText;

		[InjectView(Resource.Id.saveInsertButton)]
		Button _saveInsertButton;

		IZoneParent _parent;
		ZoneViewModel _model;
		ThreeColumnListAdapter _adapter;
		/// <summary>
		/// Taken from the current point's inches on the first distance step and left unchanged by
		/// later steps.
		/// </summary>
		int? _lastDistance = null;
		int? _lastRotation = null;
		/// <summary>
		/// Set to true at the start of RefreshList and set back to false on the UI thread when
		/// there is no model or current point; UpdateButtonState copies it to the controls.
		/// </summary>
		bool _enabled = false;
		DateTime _lastButtonTouchTime;
		/// <summary>
		/// Set when a rotate hold begins and cleared when a position update lands on a saved angle;
		/// while it is set, later hold ticks ask the parent to check the position.
		/// </summary>
		bool _shouldDoPositionCheck = false;

		/// <summary>
		/// Passed as both timing arguments of every RepeatListener below.
		/// </summary>
		private const int HOLD_DURATION = 400;

		public string GetTitle ()
		{
			// The zone number is shown one-based, so CurrentZone 0 is shown as 1.
			return $"{Application.Context.GetString (Resource.String.zone)} {AppData.Instance.AppLogic.CurrentZone + 1}";
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// Without this, OnCreateOptionsMenu is not called and the zone menu does not appear.
			HasOptionsMenu = true;
		}

		public override View OnCreateView (
			LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var result = inflater.Inflate (Resource.Layout.fragment_zone, container, false);
			Cheeseknife.Inject (this, result);
			_listview.ItemLongClick += HandleItemLongClick;

			// The model is requested only when both prompts return true. If the current zone is
			// not among GetZoneIndices(true), an error prompt is shown instead and no model is
			// loaded. _parent is already set here because OnAttach runs before the view is
			// created.
			if (ShowServerSelectPrompt (false, true) && ShowZoneSelectPrompt (false)) {
                if (!AppData.Instance.GetZoneIndices(true).Contains(AppData.Instance.CurrentZone)) {
                    AppData.Instance.AppLayer.ShowPromptWithOneOption(AppData.Instance.AppLayer.GetTranslation("error"), AppData.Instance.AppLayer.GetTranslation("only_one_zone_valve"), AppData.Instance.AppLayer.GetTranslation("ok"), null);
                } else {
                    _parent.LoadZoneModel (AppData.Instance.AppLogic.CurrentZone);
                }
			}

			_saveInsertButton.Click += HandleSaveClick;

			// The callback that takes a hold count calls Increment(true), and the single-argument
			// one calls Increment(false), so the moveFoot flag differs between them; the third
			// callback is empty.
			_increment.SetOnTouchListener (new RepeatListener (HOLD_DURATION, HOLD_DURATION,
				(button, holdCount) => {
				Increment (true);
			},
				(button) => { 
				Increment (false);
				},
				(button, isLongPress) => {
			}));


			_decrement.SetOnTouchListener (new RepeatListener (HOLD_DURATION, HOLD_DURATION, 
				(button, holdCount) => { 
				Decrement (true);
			},
				(button) => { 
				Decrement (false);
			},
				(button, isLongPress) => { 
			}));

			// On its first call (holdCount 0) the hold callback arms the position check and starts
			// advancing. Later calls request a position check until an update clears the flag. The
			// single-argument callback starts rotating, and the last one passes isLongPress on to
			// StopPositioning.
			_rotateButton.SetOnTouchListener (new RepeatListener (HOLD_DURATION, HOLD_DURATION, (button, holdCount) => {
				if (holdCount == 0) {
					_shouldDoPositionCheck = true;
					Advance ();
				} else if (holdCount > 0) {
					AppData.Instance.Log("Should Check Position: " + _shouldDoPositionCheck.ToString());
					if(_shouldDoPositionCheck)
					CheckPosition ();
				}
			},
				(button) => {
				Rotate ();
			},
				(button, isLongPress) => {
				StopPositioning (isLongPress);
			}));

			// Positioning starts as soon as the view exists, before any model has arrived.
			_parent.StartPositioning ();

			return result;
		}

		private void HandleItemLongClick (object sender, AdapterView.ItemLongClickEventArgs e)
		{
			// The title counts rows from one, so row 0 is shown as options 1. Delete is offered
			// only on the row that GetCurrentPositionIfAny reports.
			AppLayer.ShowSingleChoiceDialog (Activity, 
				Application.Context.GetString (Resource.String.alert_options) + 
			                                  " " + (e.Position + 1),
				_model.GetCurrentPositionIfAny() == e.Position ? LIST_OPTION_SELECTED : LIST_OPTION_NO_SELECTION,
				(result) => {
					if (result == 0) {
						GoToPosition (e.Position);
					} else if (result == 1) {
						DeletePosition (e.Position);
					}
				});
		}

		private void GoToPosition (int index)
		{
			if (_parent != null) {
				// The row index is used directly as an index into Points, which matches because
				// RefreshList builds the adapter from Points in order.
				_parent.GoToPosition(_model.Points.ElementAt(index).Id, _model.Points.ElementAt(index).Angle);
			}
		}

		private void DeletePosition (int index)
		{
			if (_parent != null) {
				_parent.DeletePoint (_model.Points.ElementAt (index));
			}
		}

		private void CheckPosition() {
			if (_parent != null && IsAvailable()) {
				_parent.CheckPosition ();
			}
		}

		private void Advance ()
		{
			if (_parent != null && IsAvailable()) {
				_parent.StartAdvancing ();
			}
		}

		private void StopPositioning (bool shouldStop)
		{
			if (_parent != null) {
				// shouldStop is the release callback's isLongPress flag: true stops positioning,
				// and false only asks for a position check.
				if (shouldStop) {
					_parent.StopPositioning ();
				} else {
					_parent.CheckPosition ();
				}
			}
		}

		private void HandleSaveClick (object sender, EventArgs e)
		{
			// At MaxPoints saved points Save is refused with a prompt, so the list never grows past it
			// from this screen.
			if (_model != null && _model.Points.Count >= Constants.MaxPoints) {
				AppData.Instance.AppLayer.ShowPromptWithOneOption (GetString (Resource.String.limit_reached), GetString (Resource.String.maximum_point_diplay), GetString (Resource.String.ok));
			} else if (_parent != null && IsAvailable ()) {
				_parent.Save ();
			}
		}

		private void Rotate ()
		{
			if (IsAvailable() && AllowButtonPress ()) {
				_parent.StartRotating ();
			}
		}

		private void Increment (bool moveFoot)
		{
			if (IsAvailable () && AllowButtonPress ()) {
				// The distance before the first step is stored only while the field is still null.
				if (_lastDistance == null) {
					_lastDistance = _model.CurrentZonePoint.Inches;
				}

                // The model is stepped first and its new value is sent. If the parent rejects it,
                // the opposite step undoes the change, so the model keeps matching what was
                // applied. The list is redrawn only on success.
                if (!_parent.SetDistance (_model.CurrentZonePoint.Id, _model.Increment (moveFoot))) {
					_model.Decrement (moveFoot);
				} else {
					RefreshList ();
				}
			}
		}

		private void Decrement (bool moveFoot)
		{
			if (IsAvailable () && AllowButtonPress ()) {
				if (_lastDistance == null) {
					_lastDistance = _model.CurrentZonePoint.Inches;
				}
				// This mirrors Increment: a rejected step is undone by calling Increment.
				if (!_parent.SetDistance (_model.CurrentZonePoint.Id, _model.Decrement (moveFoot))) {
					_model.Increment (moveFoot);
				} else {
					RefreshList ();
				}
			}
		}

		private bool IsAvailable ()
		{
			// Each failed condition logs its reason before false is returned.
			if (!IsFragmentStateValid ()) {
				AppData.Instance.Log ("parent is null");
				return false;
			}

			if (_model == null || _model.CurrentZonePoint == null) {
				AppData.Instance.Log ("model or current point is null");
				return false;
			}

			return true;
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();

			// The touch listeners, the long-click handler and the adapter are detached before
			// Cheeseknife.Reset clears the bound fields.
			if (_increment != null)
				_increment.SetOnTouchListener (null);

			if (_decrement != null)
				_decrement.SetOnTouchListener (null);

			if (_rotateButton != null)
				_rotateButton.SetOnTouchListener (null);

			if (_listview != null) {
				_listview.ItemLongClick -= HandleItemLongClick;
				_listview.Adapter = null;
			}

			Cheeseknife.Reset (this);
		}

		#region options menu

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate (Resource.Menu.zone, menu);
			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item.ItemId == Resource.Id.recall) {
				// Recall and erase ask for confirmation first. _parent is checked again inside the
				// callback because the fragment may have detached while the prompt was open.
				AppData.Instance.AppLayer.ShowPromptWithTwoOptions (
					GetString (Resource.String.recall_point), GetString (Resource.String.recall_point_description),
					GetString(Resource.String.button_ok), GetString(Resource.String.button_cancel), 
					() => { if(_parent != null) { _parent.Recall(); } }, null, true );
			} else if (item.ItemId == Resource.Id.erase) {
				AppData.Instance.AppLayer.ShowPromptWithTwoOptions (
					GetString(Resource.String.erase_zone), GetString(Resource.String.erase_zone_description),
					GetString(Resource.String.button_ok), GetString(Resource.String.button_cancel), 
					() => { if(_parent != null) { _parent.Erase(); } }, null, true );
			} else if (item.ItemId == Resource.Id.calibrate) {
				if (_parent != null) {
					_parent.Calibrate (_model);
				}
			} else if (item.ItemId == Resource.Id.exit) {
				if (_parent != null) {
					_parent.ExitProgramming ();
				}
			}
			// The base result is returned for every item, including the ones handled above.
			return base.OnOptionsItemSelected (item);
		}

		public override void OnAttach (Activity activity)
		{
			base.OnAttach (activity);
			// The host must implement IZoneParent; any other host throws InvalidCastException
			// here.
			_parent = (IZoneParent)activity;
		}

		public override void OnDetach ()
		{
			base.OnDetach ();
			_parent = null;
		}
		#endregion

		#endregion

		#region IZoneFragment

		public void OnModelLoaded (ZoneViewModel model)
		{
			if (!IsFragmentStateValid ()) {
				return;
			}

			// The model is swapped in on the UI thread, and the options menu is rebuilt after
			// RefreshList has run.
			Activity.RunOnUiThread (() => {
				_model = model;
				RefreshList();

				if(Activity != null)
					Activity.InvalidateOptionsMenu ();
			});
		}

		public void OnUpdatePositionSuccess (ZonePositionResponse response)
		{
			UpdateCurrentPositionFromResponse (response);
			RefreshList ();
		}

		private void UpdateCurrentPositionFromResponse (ZonePositionResponse response)
		{
			if(IsAvailable()) {
                // If the new angle equals a saved point's angle, a running rotate hold stops
                // requesting checks.
                _model.CurrentZonePoint.Inches = response.Distance;
                _model.CurrentZonePoint.Angle = response.Angle;
                if (IsOnPosition()) _shouldDoPositionCheck = false;
                AppData.Instance.Log($"GotPositionUpdate, id: {_model.CurrentZonePoint.Id} angle: {_model.CurrentZonePoint.Angle} distance: {_model.CurrentZonePoint.Inches}");
			}
		}

		private void OnSaveSuccess (ZonePoint currentPosition)
		{
			if (IsAvailable ()) {
				AppData.Instance.Log (("OnSaveSuccess: " + currentPosition.ToString()));
				AppData.Instance.Log (("Before Save: " + string.Join (",", _model.Points.Select (x => x.ToString()))));
				_model.OnSaveSuccess (currentPosition);
				// Passing true makes RefreshList copy the current point's angle and distance into
				// the saved point that has the same angle.
				RefreshList (true);
				AppData.Instance.Log (("After Save: " + string.Join (",", _model.Points.Select (x => x.ToString()))));
			}
		}

		private void UpdateFromCurrentPosition ()
		{
			if (IsAvailable ()) {
				AppData.Instance.Log ("Checking to update current position");
				if (IsOnPosition ()) {
					// Matching is by angle only. For example, a current angle of 90 updates the
					// first saved point with angle 90, whatever its distance.
					var index = GetCurrentPositionInList ();
					AppData.Instance.Log ($"Updating point: {_model.Points.ElementAt(index).Id}");
					_model.Points.ElementAt (index).Angle = _model.CurrentZonePoint.Angle;
					_model.Points.ElementAt (index).Inches = _model.CurrentZonePoint.Inches;
				}
			}
		}

		private int GetCurrentPositionInList ()
		{			
			// Returns -1 when no saved point shares the current angle, and IsOnPosition treats
			// that as off position.
			return _model.Points.FindIndex (x => x.Angle == _model.CurrentZonePoint.Angle);
		}

		private bool IsOnPosition ()
		{
			return GetCurrentPositionInList () >= 0;
		}

		#region ZoneFragment.IZoneFragment implementation

		public void OnLoadPositionSuccess (ZonePositionResponse zonePositionResponse)
		{
			
		}

		public void OnAddEditPointSuccess (ZonePositionResponse response)
		{
			if (IsAvailable()) {
				// The point built from the response gets no Id and is then handled like a save.
				var point = new ZonePoint () {
					Angle = response.Angle,
					Inches = response.Distance
				};
				AppData.Instance.Log ("OnAddEditSuccess: " + point.ToString ());
				OnSaveSuccess (point);
			}
		}

		public void OnEraseZoneSuccess ()
		{
			if (IsFragmentStateValid ()) {
				if (_model != null) {
					// Only the local model is cleared; nothing is reloaded from the parent.
					_model.Clear ();
					RefreshList ();
				}
			}
		}

		public void OnRecallZoneSuccess ()
		{
			if (IsFragmentStateValid ()) {
				if (_model != null) {
					// Recall reloads the whole model for the same zone, and OnModelLoaded then
					// redraws it.
					_parent.LoadZoneModel (_model.Zone);
				}
			}
		}

		public void OnExitProgrammingSuccess ()
		{
			if (IsFragmentStateValid ()) {
				// With no model, RefreshList disables the controls and clears the list and graph.
				_model = null;
				RefreshList ();
			}
		}

		public void OnStopPositioningSuccess (ZonePositionResponse response)
		{
			if (IsFragmentStateValid ()) {
				UpdateCurrentPositionFromResponse (response);
				RefreshList ();
			}
		}

		public void OnGoToPositionSuccess (ZonePositionResponse response)
		{
			if (IsAvailable ()) {
				// A new current point is built from the response, so the old point's Id is not
				// copied over.
				_model.CurrentZonePoint = new ZonePoint () {
					Inches = response.Distance,
					Angle = response.Angle
				};
				RefreshList ();
			}
		}

		public void OnDeletePositionSuccess (ZonePositionResponse response)
		{
			if (IsAvailable ()) {
				// Every point that shares the current angle is removed, and the remaining points
				// are then renumbered by the model.
				_model.Points.RemoveAll (x => x.Angle == _model.CurrentZonePoint.Angle);
				_model.ResetPositionIds ();
				RefreshList ();
			}
		}
		#endregion

		/// <summary>
		/// Refreshs the List.
		/// </summary>
		/// <param name="updateFromCurrentPoint">If set to <c>true</c> update from current point.</param>
		private void RefreshList (bool updateFromCurrentPoint = false)
		{
			// _enabled is set before posting and may be reset to false inside the posted work.
			if (!IsFragmentStateValid ()) {
				return;
			}
			_enabled = true;
			Activity.RunOnUiThread (() => {
				if (_model == null || _model.CurrentZonePoint == null) {
					_enabled = false;
					UpdateButtonState ();
					ClearData ();
					return;
				}
				if (updateFromCurrentPoint) {
					UpdateFromCurrentPosition ();
				}

				// The adapter is rebuilt from Points on every refresh, with the current position
				// passed in.
				_adapter = new ThreeColumnListAdapter (Activity, _model.Points.Cast<IThreeColumnData> ().ToList (), false, _model.GetCurrentPositionIfAny ()); 
				_listview.Adapter = _adapter;
				var position = _model.GetCurrentPositionIfAny ();
				// GetCurrentPositionIfAny returns -1 when off position, and the list then scrolls
				// to GetClosestPoint instead.
				if (position >= 0) {
					_listview.SetSelection (position);
				} else {
					position = _model.GetClosestPoint ();
					_listview.SetSelection (position);
				}
				_currentDistanceText.Text = string.Format (GetString (Resource.String.zone_current_distance_format),
					_model.CurrentZonePoint.Feet,
					_model.CurrentZonePoint.Angle,
					_model.MaxAngle 
				);
				// The button reads Save when the current angle matches a saved point and Insert
				// otherwise.
				_saveInsertButton.Text = (IsOnPosition ()) ? Application.Context.GetString (Resource.String.button_save) : 
							  Application.Context.GetString (Resource.String.button_insert);
				_graphView.Init(_model);
				UpdateButtonState ();
			});
			// RefreshMenu is called right after posting, so it may run before the posted work.
			RefreshMenu ();
		}

		private void UpdateButtonState ()
		{
			_decrement.Enabled = _enabled;
			_increment.Enabled = _enabled;
			_rotateButton.Enabled = _enabled;
			_saveInsertButton.Enabled = _enabled;
			// The distance text is hidden, not just disabled, while editing is off.
			_currentDistanceText.Visibility = (_enabled) ? ViewStates.Visible : ViewStates.Gone;
		}

		private void ClearData ()
		{
			_graphView.ClearData ();
			_listview.Adapter = null;
		}

		private bool AllowButtonPress ()
		{
			return true;
		}
		#endregion

		/// <summary>
		/// A zone change reloads the model for the new id, unless the fragment state is invalid.
		/// </summary>
		protected override void ZoneChanged (int id)
		{
			if (!IsFragmentStateValid ()) {
				return;
			}

			_parent.LoadZoneModel (id);
		}
	}
}
