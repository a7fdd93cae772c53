using System;
using AndroidHost;
using MonoAndroid;
using Quadarix.Stubs.Controller;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// The app started on the host with the controller stand-in found over NSD: a customer is
    /// added and selected, and the main screen has loaded its dashboard.
    /// </summary>
    [Collection("Host")]
    public abstract class ConnectedAppTest : HostTest
    {
        // Port 80 as the app uses it, on a loopback address of this test run's own.
        protected static readonly string Address = $"127.0.{Environment.ProcessId % 250 + 1}.2";
        protected readonly SprinklerController Device = new SprinklerController();

        protected ConnectedAppTest() : base(new Phone { Ssid = "HomeNet", Nsd = { new NsdService { Name = "Quadarix-1", Host = Address } } })
        {
            Device.Start(Address);
            Select();
            Assert.True(Host.WaitFor("Next watering day", 30));
        }

        protected Host Host => _host;

        protected ControllerState State => Device.State;

        public override void Dispose()
        {
            Device.Stop();
            base.Dispose();
        }
    }
}
