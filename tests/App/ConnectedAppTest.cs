using System;
using System.IO;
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
    public abstract class ConnectedAppTest : IDisposable
    {
        readonly string _dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected readonly SprinklerController Device = new SprinklerController();
        protected readonly Host Host;

        // Port 80 as the app uses it, on a loopback address of this test run's own.
        protected static readonly string Address = $"127.0.{Environment.ProcessId % 250 + 1}.2";

        protected ConnectedAppTest()
        {
            Device.Start(Address);
            Host = new Host(new Phone { Ssid = "HomeNet", DataFolder = _dataFolder, Nsd = { new NsdService { Name = "Quadarix-1", Host = Address } } });
            Host.Start(typeof(Quadarix.Mobile.AndroidApp.App).Assembly);
            Host.Run("click btnAdd");
            Host.Run("text txtName Alice");
            Host.Run("text txtAddress 1 Main St");
            Host.Run("click btnDone");
            Host.Run("item lstView 0");
            Host.Run("click btnSelect");
            Assert.True(Host.WaitFor("Next watering day", 30));
        }

        protected ControllerState State => Device.State;

        public void Dispose()
        {
            Assert.DoesNotContain("crash:", Host.Output);
            Host.Dispose();
            Device.Stop();
            Directory.Delete(_dataFolder, true);
        }
    }
}
