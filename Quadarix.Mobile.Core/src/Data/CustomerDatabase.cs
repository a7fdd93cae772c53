/*
 * Stores Customer records in a local SQLite file through sqlite-net. The constructor opens one
 * connection at a path supplied by the injected IFolderPath and ensures the Customer table exists.
 * Every other method then reuses that same connection. Deleting looks the record up by id first,
 * so an unknown id does nothing, while saving inserts or replaces by primary key.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Quadarix.Mobile.Core.Data
{
    public class CustomerDatabase
    {
        private SQLiteConnection _db;

        public CustomerDatabase(IFolderPath finder)
        {
            var dbName = "CustomersV1.db3";
            _db = new SQLiteConnection(finder.GetFilepath(dbName), true);
            // Runs on every construction; sqlite-net creates the table only when it is absent, so
            // reopening an existing file keeps its rows.
            _db.CreateTable<Customer>();
        }

        public IList<Customer> GetAll()
        {
            var customers = _db.Table<Customer>();
            return customers.ToList();
        }

        public Customer FindById(int id)
        {
            var customers = _db.Table<Customer>();
            // SingleOrDefault throws if more than one row matches, but Id is the primary key, so
            // at most one can.
            var customer = customers.SingleOrDefault(x => x.Id == id);
            if (customer == null)
            {
                return null;
            }

            return customer;
        }

        public void DeleteCustomer(int id)
        {
            var customerToDelete = FindById(id);

            if (customerToDelete == null)
            {
                return;
            }

            _db.Delete(customerToDelete);
        }

        public void SaveCustomer(Customer c)
        {
            _db.InsertOrReplace(c);
        }
    }

    public class Customer
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string SSID { get; set; }

        /// <summary>
        /// Address alone when SSID is null, otherwise both joined, e.g. "12 Elm St" and "Home" give
        /// "12 Elm St - Home".
        /// </summary>
        public override string ToString()
        {
            if (SSID == null)
            {
                return Address;
            }

            return Address + " - " + SSID;
        }
    }
}
