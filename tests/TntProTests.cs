/*
 * Checks the user access check and the portal lookup for a pro number against connstrm tables
 * reset in the constructor. One user has a past date and one a non-date value, and pro TP-1 has
 * two portal rows and one appointment.
 */
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace TntLib.Tests
{
    public class TntProTests
    {
        public TntProTests()
        {
            Db.Exec("connstrm", "DELETE FROM dbo.TntUser WHERE CellNo IN ('15550202001', '15550202002')");
            Db.Exec("connstrm", "INSERT INTO dbo.TntUser VALUES ('15550202001', '20200101'), ('15550202002', 'NEVER')");
            Db.Exec("connstrm", "DELETE FROM dbo.PortalData WHERE ProNo='TP-1'");
            Db.Exec("connstrm", "DELETE FROM dbo.Appointment WHERE ProNo='TP-1'");
            Db.Exec("connstrm", "INSERT INTO dbo.PortalData VALUES ('TP-1', 'Shipper A', 'Consignee A', 'Picked Up'), ('TP-1', 'Shipper B', 'Consignee B', 'Delivered')");
            Db.Exec("connstrm", "INSERT INTO dbo.Appointment VALUES ('TP-1', '20261224', '0930')");
        }

        [Theory]
        [InlineData("5550202001", "User Access Expired.")]
        [InlineData("15550202002", "User Access Expired.")]
        [InlineData("5550209999", "Permission Denied.")]
        public void CheckUser_RefusesPastBadDateAndUnknown(string cellno, string expected)
        {
            // A ten-digit number matches the stored eleven-digit CellNo with a leading 1, while an
            // unmatched number is denied.
            Assert.Equal(expected, new Process().CheckUser(cellno));
        }

        [Fact]
        public void GetPortalData_GivesPortalRowsThenAppointment()
        {
            List<DataTable> list;
            Assert.Null(new Process().GetPortalData("TP-1", out list));
            Assert.Equal(2, list.Count);
            // The view sorts by Shipper so the row checks do not depend on the order the query
            // returns rows.
            DataView portal = new DataView(list[0], "", "Shipper", DataViewRowState.CurrentRows);
            Assert.Equal(2, portal.Count);
            Assert.Equal(new object[] { "TP-1", "Shipper A", "Consignee A", "Picked Up" }, portal[0].Row.ItemArray);
            Assert.Equal(new object[] { "TP-1", "Shipper B", "Consignee B", "Delivered" }, portal[1].Row.ItemArray);
            Assert.Equal(new object[] { "TP-1", "20261224", "0930" }, list[1].Rows[0].ItemArray);
        }

        [Fact]
        public void GetPortalData_UnknownPro_GivesTwoEmptyTables()
        {
            List<DataTable> list;
            Assert.Null(new Process().GetPortalData("TP-NONE", out list));
            // An unknown pro still yields both tables, each empty, together with a null error.
            Assert.Equal(2, list.Count);
            Assert.Empty(list[0].Rows);
            Assert.Empty(list[1].Rows);
        }
    }
}
