using System;
using System.IO;
using AndroidHost;
using MonoAndroid;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// The app started on the host, on a phone with a data folder of its own; no test may leave a
    /// crash printed.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly string _dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected readonly Host _host;

        protected HostTest(Phone phone)
        {
            phone.DataFolder = _dataFolder;
            _host = new Host(phone);
            _host.Start(typeof(Quadarix.Mobile.AndroidApp.App).Assembly);
        }

        /// <summary>Adds a customer, selects it and presses Select; returns what was printed.</summary>
        protected string Select()
        {
            _host.Run("click btnAdd");
            _host.Run("text txtName Alice");
            _host.Run("text txtAddress 1 Main St");
            _host.Run("click btnDone");
            _host.Run("item lstView 0");
            return _host.Run("click btnSelect");
        }

        public virtual void Dispose()
        {
            Assert.DoesNotContain("crash:", _host.Output);
            _host.Dispose();
            Directory.Delete(_dataFolder, true);
        }
    }
}
