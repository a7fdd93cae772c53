/*
 * Checks that CustomerDatabase keeps customers in a file under the folder it is given, so that a
 * second instance sees, finds and deletes them. The test class itself supplies that folder as
 * IFolderPath.
 */
using System.IO;
using Quadarix.Mobile.Core;
using Quadarix.Mobile.Core.Data;
using Xunit;

namespace Quadarix.Tests.Core
{
    public class CustomerDatabaseTests : IFolderPath
    {
        /// <summary>
        /// A fresh temporary directory per test instance, so runs never share a database file.
        /// </summary>
        readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public string GetFilepath(string filename) => Path.Combine(_folder, filename);

        [Fact]
        public void CustomersAreSavedFoundAndDeletedInTheFile()
        {
            var db = new CustomerDatabase(this);
            var customer = new Customer { Name = "Ann", Address = "1 Main St", SSID = "Quadarix-1" };
            db.SaveCustomer(customer);
            db.SaveCustomer(new Customer { Name = "Bob", Address = "2 Elm St" });

            // A second instance reads back from the file, which shows the saves persisted.
            var reopened = new CustomerDatabase(this);
            Assert.Equal(2, reopened.GetAll().Count);
            // SaveCustomer filled in the nullable Id; ToString is expected as the address, a dash,
            // then the SSID.
            Assert.Equal("1 Main St - Quadarix-1", reopened.FindById(customer.Id.Value).ToString());

            reopened.DeleteCustomer(customer.Id.Value);
            // Deleting an id that was never saved is expected to pass without an error.
            reopened.DeleteCustomer(99);
            Assert.Null(reopened.FindById(customer.Id.Value));
            Assert.Single(reopened.GetAll());
            Assert.True(File.Exists(GetFilepath("CustomersV1.db3")));
        }
    }
}
