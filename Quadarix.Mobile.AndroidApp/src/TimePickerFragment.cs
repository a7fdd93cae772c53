/*
 * Shows a time picker dialog and reports the chosen time through DateChanged. The dialog starts at
 * the hour and minute of the DateTime passed in and uses a 12-hour clock. The result is a DateTime
 * on a fixed date with zero seconds, so only its hour and minute carry information.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Quadarix.Mobile.Core;
using Fragment = Android.Support.V4.App.Fragment;

namespace Quadarix.Mobile.AndroidApp
{
    public class TimePickerFragment : Android.Support.V4.App.DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public event EventHandler<DateTimeEventArgs> DateChanged;
        private DateTime _initial;

        /// <summary>
        /// Used when the system recreates the fragment, e.g. after the process is restored.
        /// </summary>
        public TimePickerFragment()
        {
        }

        public TimePickerFragment(DateTime initial)
        {
            _initial = initial;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // With the parameterless constructor, _initial keeps its default value, so the dialog
            // opens at 00:00.
            return new TimePickerDialog(Activity, this, _initial.Hour, _initial.Minute, false);
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Throw out the date component as well
            _initial = new DateTime(2014, 1, 1, hourOfDay, minute, 0);

            if (DateChanged != null)
            {
                DateChanged(this, new DateTimeEventArgs() {Value = _initial});   
            }
        }
    }
}
