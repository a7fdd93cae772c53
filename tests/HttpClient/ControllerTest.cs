using System;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using Quadarix.Stubs.Controller;
using Xunit;

// The client mostly waits on the device, so more test classes than cores can run side by side.
[assembly: CollectionBehavior(MaxParallelThreads = 8)]

namespace Quadarix.Tests.HttpClient
{
    /// <summary>
    /// Starts the controller stand-in from its seed for each test; each class takes its own
    /// loopback address so classes run in parallel.
    /// </summary>
    public abstract class ControllerTest : IDisposable
    {
        protected static readonly Zone[] Zones = Parser.ParseZones("11200000");
        protected readonly SprinklerController Device = new SprinklerController();
        protected readonly QuadarixHttpClient Client;

        protected ControllerTest(string address)
        {
            Device.Start(address, 8087);
            Client = new QuadarixHttpClient(null, $"http://{address}:8087/");
        }

        protected ControllerState State => Device.State;

        public void Dispose()
        {
            Device.Stop();
        }
    }
}
