/*
 * Checks the Schedule screen for the first server: the schedule read from the controller, the
 * total run time with its day-long warning, and changes to enable, watering type, days, start
 * time, schedule number and zone rows. Each change is posted to the controller, then checked in
 * its State and on screen. OpenSchedule waits for a given text as the sign of a loaded screen, and
 * Change waits for the toast that follows a post.
 */
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J12-J15: the Schedule screen opened from the drawer for controller 1, read and changed as a
    /// user would, with the stand-in holding each change.
    /// </summary>
    public class ScheduleTests : ConnectedAppTest
    {
        /// <summary>
        /// Drawer row 3 prompts for a server and item 0 picks the first one. The long wait covers
        /// the screen loading its schedule and zone rows.
        /// </summary>
        void OpenSchedule(string loaded)
        {
            Host.Run("menu home");
            Assert.Contains("Select a server to continue", Host.Run("item drawer 3"));
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor(loaded, 60));
        }

        /// <summary>
        /// A step counts as done only once the disabled toast appears. That fits
        /// ScheduleChangesArePostedAndShown, whose first step turns the schedule off.
        /// </summary>
        void Change(params string[] commands)
        {
            foreach (var command in commands)
                Host.Run(command);
            Assert.True(Host.WaitFor("toast: Schedule is disabled", 30));
        }

        [Fact]
        public void ScheduleShowsTheControllersScheduleAndWarnsOfADayLongRunTime()
        {
            // Under this Rev the screen shows no scheduleNumber radios, as the last assert checks.
            // 1500 minutes shows as 25:00, and the total 00:15 + 00:20 + 25:00 gives 25:35, which
            // is over 24 hours and brings the warning toast.
            State.Rev = "C1.0";
            State.Servers[0].ZoneData[2].RunMinutes = 1500;

            OpenSchedule("2: 3 | V | -- | -- | 25:00");

            var screen = Host.Run("screen");
            Assert.Contains("toast: The total run time is 24 hours or more.", Host.Output);
            Assert.Contains("isEnabledOn RadioButton \"Enabled\" [x]", screen);
            Assert.Contains("wateringTypeDays RadioButton \"Days\" [x]", screen);
            Assert.Contains("wateringTypeValue Button \"Su, Tu, Th\"", screen);
            Assert.Contains("startTime Button \"06:30\"", screen);
            Assert.Contains("duration TextView \"25:35\"", screen);
            Assert.Contains("0: 1 | S | 4 | 0.25 | 00:15", screen);
            Assert.Contains("1: 2 | S | 5 | 0.3 | 00:20", screen);
            Assert.DoesNotContain("scheduleNumber", screen);
        }

        [Fact]
        public void ScheduleChangesArePostedAndShown()
        {
            OpenSchedule("0: 1 | S | 4 | 0.25 | 00:15");
            var schedule = State.Servers[0].Schedules[0];

            Change("click isEnabledOff");
            Assert.False(schedule.Enable);

            Change("click wateringTypeEven");
            Change("click wateringTypeValue", "dialog item 0");
            // Even/odd item 0 stores Day "0", and every-X-days item 2 stores "3".
            Assert.Equal(("EvenOddDays", "0"), (schedule.Type.ToString(), schedule.Day));

            Change("click wateringTypeXDays");
            Change("click wateringTypeValue", "dialog item 2");
            Assert.Equal(("EveryXDays", "3"), (schedule.Type.ToString(), schedule.Day));

            Change("click wateringTypeDays");
            Change("click wateringTypeValue", "dialog check 1", "dialog check 6", "dialog positive");
            Change("click startTime", "dialog time 07:45");
            // Checking days 1 and 6 stores "0100001", shown as "Mo, Sa"; position 0 is Sunday, as
            // the seeded "Su, Tu, Th" shows.
            Assert.Equal(("IndividualDays", "0100001", "07:45"), (schedule.Type.ToString(), schedule.Day, schedule.Start));

            var screen = Host.Run("screen");
            Assert.Contains("isEnabledOff RadioButton \"Disabled\" [x]", screen);
            Assert.Contains("wateringTypeValue Button \"Mo, Sa\"", screen);
            Assert.Contains("startTime Button \"07:45\"", screen);
        }

        [Fact]
        public void ScheduleNumberRadioSwitchesTheControllersSchedule()
        {
            OpenSchedule("scheduleNumber0 RadioButton \"1\" [x]");

            // Schedule radio 2 stores schedule index 2 on the controller, which holds an empty
            // schedule: no days and a 00:00 start.
            Host.Run("click scheduleNumber2");

            Assert.True(Host.WaitFor("wateringTypeValue Button \"No Days\"", 30));
            Assert.Equal(2, State.Servers[0].Schedule);
            Assert.Contains("startTime Button \"00:00\"", Host.Run("screen"));

            // A zone change reloads on schedule 1; the radio the screen checks for it is not sent back.
            Host.Run("menu menu_zone");
            // Choosing zone index 1 reloads the screen on schedule 1. Only the earlier click may
            // have logged a schedule-number post, so the reload must not send one.
            Host.Run("dialog item 1");
            Assert.True(Host.WaitFor("scheduleNumber0 RadioButton \"1\" [x]", 30));
            Host.Run("wait 2");
            Assert.Single(Host.Output.Split('\n'), line => line.Contains("Setting schedule number"));
        }

        [Fact]
        public void ZoneRowsSetRevolutionsAndRunTime()
        {
            OpenSchedule("0: 1 | S | 4 | 0.25 | 00:15");

            Assert.Contains("dialog: \"Revolutions for zone 1\"", Host.Run("item scheduleSummaryList 0"));
            // The item index is the value chosen: item 7 gives 7 revolutions and item 25 gives 25
            // minutes. The total becomes 15 + 20 + 25 = 60 minutes, shown as 01:00.
            Host.Run("dialog item 7");
            Assert.True(Host.WaitFor("0: 1 | S | 7 |", 30));
            Assert.Equal(7, State.Servers[0].ZoneData[0].Revolutions);

            Assert.Contains("dialog: \"Run time for zone 3\"", Host.Run("item scheduleSummaryList 2"));
            Host.Run("dialog item 25");
            Assert.True(Host.WaitFor("2: 3 | V | -- | -- | 00:25", 30));
            Assert.Equal(25, State.Servers[0].ZoneData[2].RunMinutes);
            Assert.Contains("duration TextView \"01:00\"", Host.Run("screen"));
        }
    }
}
