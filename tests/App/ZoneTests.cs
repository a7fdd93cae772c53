/*
 * Checks the Zones screen for the first server's first zone, and the queue that repeats position
 * checks. Opening a zone passes a calibration prompt and then a programming prompt. On the
 * programming screen, rotate and increment presses move the head, and saves add points up to 50
 * entries. Long-press, erase, recall, exit, calibration and error statuses are checked against the
 * zone's points and status on the controller. ZoneProcessingManagerTests drives the queue
 * directly, without a host.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quadarix.Mobile.AndroidApp;
using Quadarix.Mobile.ViewModels;
using Quadarix.Stubs.Controller;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J17 to J21: zone 1 of server 1 programmed from the Zones screen against the controller
    /// stand-in.
    /// </summary>
    public class ZoneTests : ConnectedAppTest
    {
        /// <summary>
        /// Drawer row 2 asks for a server and then a zone, and index 0 of each picks zone 1 of the
        /// first server. The calibration prompt is declined, which leaves the next prompt open for
        /// the caller.
        /// </summary>
        void OpenZone()
        {
            Host.Run("menu home");
            Host.Run("item drawer 2");
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("Select zone"));
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("Calibrate this zone now?", 20));
            Host.Run("dialog negative");
        }

        void StartProgramming()
        {
            OpenZone();
            // Accepting the next prompt starts programming; the test starts once the head's
            // distance and angle are shown.
            Host.Run("dialog positive");
            Assert.True(Host.WaitFor("Distance 15 ft, angle 0 of 360", 30));
        }

        [Fact]
        public void ProgrammingMovesTheHeadAndSavesPoints()
        {
            StartProgramming();
            var screen = Host.Run("screen");
            // Point rows show number, angle and distance divided by 12, for example 240 → 20.
            // Splitting on CirclePoint and subtracting one counts how often it occurs.
            Assert.Contains("0: 1 | 30 | 20", screen);
            Assert.Contains("2: 3 | 200 | 15", screen);
            Assert.Equal(4, screen.Split("CirclePoint").Length - 1);
            Assert.Equal(ZonePositionStatus.ProgrammingMode, State.Status);

            Host.Run("touch rotateButton down");
            Host.Run("touch rotateButton up");
            Host.Run("wait 1");
            // A short press turns the head 4 to 5 degrees, and the screen must show the
            // controller's angle.
            int angle = (int)State.CurrentZone.Angle;
            Assert.InRange(angle, 4, 5);
            Assert.True(Host.WaitFor($"angle {angle} of 360"));

            Host.Run("touch increment down");
            Host.Run("touch increment up");
            Host.Run("wait 2");
            // One increment press brings the distance to 186, which the saved row shows as 186 /
            // 12 = 15.5.
            Assert.Equal(186, State.CurrentZone.Distance);
            Host.Run("click saveInsertButton");
            Assert.True(Host.WaitFor($"3: 4 | {angle} | 15.5"));
            Assert.Equal((angle, 186), (State.CurrentZone.Points[3].Angle, State.CurrentZone.Points[3].Distance));

            Host.Run("touch rotateButton down");
            // Holding rotate for about three seconds turns further, to between 10 and 50 degrees.
            Host.Run("wait 3");
            Host.Run("touch rotateButton up");
            Host.Run("wait 1");
            angle = (int)State.CurrentZone.Angle;
            Assert.InRange(angle, 10, 50);
            Assert.True(Host.WaitFor($"angle {angle} of 360"));
        }

        [Fact]
        public void SaveStopsAtFiftyPoints()
        {
            // Fifty points at angles 7 to 350 and distance 240; the last row shows 50 × 7 = 350
            // and 240 / 12 = 20. A further save must stop at the limit dialog, leaving 50 points.
            State.Servers[0].ZoneData[0].Points = Enumerable.Range(1, 50).Select(x => new PointState(x * 7, 240)).ToList();
            StartProgramming();
            Assert.Contains("49: 50 | 350 | 20", Host.Run("screen"));

            Assert.Contains("dialog: \"Limit reached\"", Host.Run("click saveInsertButton"));
            Host.Run("wait 1");
            Assert.Equal(50, State.CurrentZone.Points.Count);
        }

        [Fact]
        public void LongPressGoesToAPointThenDeletesIt()
        {
            StartProgramming();
            // The first long-press menu has no delete; its item 0 moves the head to the point's
            // 120 degrees. Once there, delete is item 1, and deleting it leaves angles 30 and 200.
            Assert.DoesNotContain("Delete point", Host.Run("longitem list 1"));
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("angle 120 of 360"));
            Assert.Equal(120, State.CurrentZone.Angle);

            Assert.Contains("1 Delete point", Host.Run("longitem list 1"));
            Host.Run("dialog item 1");
            Assert.True(Host.WaitFor("1: 2 | 200 | 15"));
            Assert.Equal(new[] { 30, 200 }, State.CurrentZone.Points.Select(x => x.Angle));
        }

        [Fact]
        public void EraseRecallAndExitFromTheZoneMenu()
        {
            StartProgramming();
            // Erase, once confirmed, empties the zone's points on the controller.
            Host.Run("menu erase");
            Host.Run("dialog positive");
            Assert.True(Host.WaitFor("progress dismissed", 15));
            Assert.Empty(State.CurrentZone.Points);
            Assert.DoesNotContain("0: 1 | 30", Host.Run("screen"));

            // Recall brings back the calibration prompt. Declining it and accepting programming
            // shows the three points again.
            Host.Run("menu recall");
            Host.Run("dialog positive");
            Assert.True(Host.WaitFor("Calibrate this zone now?", 15));
            Host.Run("dialog negative");
            Host.Run("dialog positive");
            Assert.True(Host.WaitFor("2: 3 | 200 | 15", 15));
            Assert.Equal(3, State.CurrentZone.Points.Count);

            // Exit reboots the zone; afterwards rotate is disabled and the controller reports
            // Ready.
            Host.Run("menu exit");
            Assert.True(Host.WaitFor("progress: Rebooting, please wait", 15));
            Assert.True(Host.WaitFor("rotateButton Button \"Rotate\" (disabled)", 15));
            Assert.Equal(ZonePositionStatus.Ready, State.CurrentStatus);
        }

        [Fact]
        public void CalibrateFromTheZoneMenuThenProgram()
        {
            State.Servers[0].ZoneData[0].Calibrated = false;
            OpenZone();
            // The second negative declines the programming prompt, so the zone stays Off.
            Host.Run("dialog negative");
            Assert.Equal(ZonePositionStatus.Off, State.Status);

            // Calibrating from the menu shows a countdown toast, marks the zone calibrated and
            // then offers programming.
            Host.Run("menu calibrate");
            Assert.True(Host.WaitFor("Start programming?", 30));
            Assert.Contains("toast: Calibration Countdown: ", Host.Output);
            Assert.True(State.CurrentZone.Calibrated);
            Host.Run("dialog positive");
            Assert.True(Host.WaitFor("2: 3 | 200 | 15", 30));
            Assert.Equal(ZonePositionStatus.ProgrammingMode, State.Status);
        }

        [Fact]
        public void ErrorStatusShowsItsDialogAndClearAndExitErases()
        {
            // Zone 1 of server 2 has the seeded rotor error, which the Schedule screen's status read finds.
            ZoneState faulty = State.Servers[1].ZoneData[0];
            // The added point gives the clear something to erase. Picking server index 1 on the
            // Schedule screen brings the rotor dialog, and its positive button clears the error
            // and empties the points.
            faulty.Points.Add(new PointState(90, 200));
            Host.Run("menu home");
            Host.Run("item drawer 3");
            Host.Run("dialog item 1");
            Assert.True(Host.WaitFor("dialog: \"Rotor error\"", 15));
            Assert.Contains("message: Check the sprinkler rotor for blockage.", Host.Output);
            Host.Run("dialog positive");
            Assert.True(Host.WaitFor("progress dismissed", 15));
            Assert.Empty(faulty.Points);

            StartProgramming();
            // The status is changed on the controller, so the next save meets it and the dialog
            // offers only OK.
            State.Status = ZonePositionStatus.ServerError;
            Host.Run("click saveInsertButton");
            Assert.True(Host.WaitFor("dialog: \"Server error\""));
            Assert.Contains("buttons: positive \"OK\"", Host.Run("screen"));
        }
    }

    /// <summary>
    /// Drives ZoneProcessingManager on its own, with real sleeps and no host.
    /// </summary>
    public class ZoneProcessingManagerTests
    {
        [Fact]
        public void DrainingTheQueueKeepsThePositionPollGoingUntilCleared()
        {
            var queue = new ZoneProcessingManager();
            int checks = 0;
            // Each time the queue empties, the handler adds a counting task, so checks go on
            // without the test. After 3.5 seconds there must be 1 to 4. After Clear, at most one
            // more may run.
            queue.DoneProcessing += (sender, e) => queue.AddRequest(new Task(() => checks++));
            queue.AddRequest(new Task(() => { }));
            Thread.Sleep(3500);
            Assert.InRange(checks, 1, 4);

            queue.Clear();
            int polled = checks;
            Thread.Sleep(2500);
            Assert.InRange(checks, polled, polled + 1);
        }
    }
}
