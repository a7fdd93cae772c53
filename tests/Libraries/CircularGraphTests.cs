/*
 * Runs the libraries' example activity on a host phone, drives its circular graph with text
 * commands, and reads back what is drawn. A touch on the marker drags it. A swipe elsewhere shifts
 * the centre angle once it passes 50 pixels, which moves the marker or takes it out of view.
 */
using System;
using AndroidHost;
using MonoAndroid;
using Xunit;

namespace Quadarix.Tests.Libraries
{
    /// <summary>
    /// L2: touching the circular graph of the libraries' example on the host (a 480 x 300 view
    /// centred on 240 degrees, its marker in the middle).
    /// </summary>
    [Collection("Host")]
    public class CircularGraphTests : IDisposable
    {
        readonly Host _host = new Host(new Phone());

        public CircularGraphTests()
        {
            _host.Start(typeof(LibrariesExample.ExampleActivity).Assembly);
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own started host and
        /// disposes it afterwards.
        /// </summary>
        public void Dispose() => _host.Dispose();

        [Fact]
        public void TouchNearTheMarkerDragsIt()
        {
            Assert.Contains("CirclePoint at 240,150", _host.Run("screen"));
            _host.Run("touch graph down 240 150");
            _host.Run("touch graph move 270 140");
            Assert.Contains("CirclePoint at 270,140", _host.Run("screen"));
        }

        [Fact]
        public void SwipeElsewhereShiftsTheCentreOnceItPasses50Pixels()
        {
            _host.Run("touch graph down 400 30");
            Assert.DoesNotContain("toast", _host.Run("touch graph move 370 30"));
            Assert.Contains("toast: DeltaX: 150", _host.Run("touch graph move 250 30"));
            var screen = _host.Run("screen");
            Assert.Contains("drawn: 0 10 20 30 40 248 278 308", screen);
            // Centre 278 spans 218..338: the marker at 240 lies 22 of 120 degrees in, at x 88.
            Assert.Contains("CirclePoint at 88,150", screen);
        }

        [Fact]
        public void MarkerComesBackWhen240IsInRangeAgain()
        {
            _host.Run("touch graph down 470 30");
            // This 270-pixel swipe moves the centre far enough that 240 degrees leaves the
            // 120-degree window; the reverse swipe below restores it.
            _host.Run("touch graph move 200 30");
            Assert.DoesNotContain("CirclePoint", _host.Run("screen"));
            _host.Run("touch graph down 200 30");
            _host.Run("touch graph move 470 30");
            Assert.Contains("CirclePoint at 240,150", _host.Run("screen"));
        }
    }
}
