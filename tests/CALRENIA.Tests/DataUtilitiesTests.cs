/*
 * Checks DataUtilities' mapping of a DataTable onto MstDriverModel. AsEnumerable maps every row by
 * column name. AsSingle takes the first row, or gives null for an empty table.
 */
using System;
using System.Data;
using TMS.Dto;
using Xunit;

namespace CALRENIA.Tests
{
    public class DataUtilitiesTests
    {
        /// <summary>
        /// Two rows with an extra int column "Unknown" and a DBNull DriverName in the second row.
        /// Together they cover the skip and null cases.
        /// </summary>
        private static DataTable Drivers()
        {
            var table = new DataTable();
            table.Columns.Add("CitizenId", typeof(string));
            table.Columns.Add("DriverName", typeof(string));
            table.Columns.Add("Unknown", typeof(int));
            table.Rows.Add("1100", "Somchai", 1);
            table.Rows.Add("1200", DBNull.Value, 2);
            return table;
        }

        [Fact]
        public void AsEnumerable_MapsRowsByColumnName_DbNullBecomesNull_UnknownColumnSkipped()
        {
            var drivers = DataUtilities.AsEnumerable<MstDriverModel>(Drivers());

            Assert.Equal(2, drivers.Count);
            Assert.Equal("1100", drivers[0].CitizenId);
            Assert.Equal("Somchai", drivers[0].DriverName);
            Assert.Equal("1200", drivers[1].CitizenId);
            Assert.Null(drivers[1].DriverName);
            // TruckLicense has no column in the table, so it keeps its default null.
            Assert.Null(drivers[0].TruckLicense);
        }

        [Fact]
        public void AsSingle_TakesFirstRow_AndEmptyTableGivesDefault()
        {
            var table = Drivers();
            Assert.Equal("Somchai", DataUtilities.AsSingle<MstDriverModel>(table).DriverName);

            // With every row removed, AsSingle falls back to default, which is null for this
            // class.
            table.Rows.Clear();
            Assert.Null(DataUtilities.AsSingle<MstDriverModel>(table));
        }
    }
}
