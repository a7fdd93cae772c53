/*
 * Checks the manual-run screen for the first server's first zone. Tapping On and Off starts and
 * stops watering on the controller, the status is read again on a timer, and taps made before the
 * screen has its data send nothing.
 */
using System.Diagnostics;
using Quadarix.Mobile.ViewModels;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J16: the manual screen of server 1, zone 1, opened from the drawer.
    /// </summary>
    public class ManualTests : ConnectedAppTest
    {
        /// <summary>
        /// Drawer row 4 asks first for a server and then for a zone, and index 0 of each opens zone
        /// 1. Each test starts only after the screen's progress has closed.
        /// </summary>
        public ManualTests()
        {
            Host.Run("menu home");
            Host.Run("item drawer 4");
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("Select zone"));
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("Run zone 1", 20));
            Host.WaitFor("progress dismissed");
        }

        [Fact]
        public void OnStartsTheZoneAndOffStopsIt()
        {
            var screen = Host.Run("screen");
            Assert.Contains("isEnabledOff RadioButton \"Off\" [x]", screen);
            Assert.Contains("scheduleNumber0 RadioButton \"1\" [x]", screen);
            // Off is already checked, so clicking it again must post nothing.
            Assert.DoesNotContain("Sending manual run", Host.Run("click isEnabledOff"));

            Host.Run("click isEnabledOn");
            Assert.True(Host.WaitFor("toast: Manual run is enabled", 20));
            // On makes the controller water zone index 0; the toast marks the post as done.
            Assert.Equal((0, ZonePositionStatus.Watering), (State.Zone, State.Status));
            Assert.Contains("isEnabledOn RadioButton \"On\" [x]", Host.Run("screen"));

            Host.Run("click isEnabledOff");
            Assert.True(Host.WaitFor("toast: Manual run is disabled", 20));
            Assert.Equal(ZonePositionStatus.Off, State.Status);
            Assert.Contains("isEnabledOff RadioButton \"Off\" [x]", Host.Run("screen"));
        }

        [Fact]
        public void TheStatusIsReadAgainEveryThirtySeconds()
        {
            var clock = Stopwatch.StartNew();
            // The status is changed only on the controller. The On radio must become checked
            // between 25 and 40 seconds later, which only a repeated read brings about, and that
            // read posts no manual run.
            State.Status = ZonePositionStatus.Watering;

            Assert.True(Host.WaitFor("isEnabledOn RadioButton \"On\" [x]", 40));
            Assert.InRange(clock.Elapsed.TotalSeconds, 25, 40);
            Assert.DoesNotContain("Sending manual run", Host.Output);
        }

        [Fact]
        public void RadiosTappedBeforeTheDataHasLoadedSendNothing()
        {
            Host.Run("menu home");
            Host.Run("item drawer 4");
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("Select zone"));
            // The controller answers only once the radios have been tapped.
            lock (State)
            {
                Host.Run("dialog item 0");
                Host.Run("back");
                Host.Run("click isEnabledOn");
                Host.Run("click blowOutOff");
            }
            Host.Run("wait 2");
            Assert.DoesNotContain("crash:", Host.Output);
            Assert.DoesNotContain("Sending manual run", Host.Output);
            Assert.Equal(ZonePositionStatus.Off, State.Status);
        }
    }
}
