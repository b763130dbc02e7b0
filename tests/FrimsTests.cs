/*
 * Checks user lookup by phone number and the connection-error text of the FRIMS data access, using
 * an asset linked to a department linked to a customer. The constructor deletes and reinserts
 * those three rows before each test, so repeated runs start from the same data.
 */
using Xunit;

namespace TntLib.Tests
{
    public class FrimsTests
    {
        public FrimsTests()
        {
            Db.Exec("db_frims", "DELETE FROM dbo.Asset WHERE Asset_ID='FR-A1'");
            Db.Exec("db_frims", "DELETE FROM dbo.Department WHERE Dept_ID='FR-D1'");
            Db.Exec("db_frims", "DELETE FROM dbo.Customer WHERE Cust_ID='FR-C1'");
            // The app name carries trailing spaces that the lookup is expected to trim away.
            Db.Exec("db_frims", "INSERT INTO dbo.Asset VALUES ('FR-A1', 'FR-D1', 'Driver App  ', '5550101001')");
            Db.Exec("db_frims", "INSERT INTO dbo.Department VALUES ('FR-D1', 'FR-C1')");
            Db.Exec("db_frims", "INSERT INTO dbo.Customer VALUES ('FR-C1', 'customer as400 string')");
        }

        [Theory]
        [InlineData("5550101001")]
        [InlineData("15550101001")]
        public void CheckUser_StoredPhone_GivesItsUser(string cellno)
        {
            BasicUserInfo user;
            Assert.Null(new Process().CheckUser(cellno, out user));
            Assert.Equal("FR-A1", user.Asset_ID);
            Assert.Equal("FR-D1", user.Dept_ID);
            Assert.Equal("FR-C1", user.Cust_ID);
            Assert.Equal("Driver App", user.Asset_AppName);
            Assert.Equal("5550101001", user.Asset_Phone);
            Assert.Equal("customer as400 string", user.Conn_String);
        }

        [Fact]
        public void CheckUser_UnknownPhone_IsDenied()
        {
            BasicUserInfo user;
            Result r = new Process().CheckUser("5550109999", out user);
            Assert.Equal("Error", r.Title);
            Assert.Equal(new[] { "Permission Denied." }, r.Detail);
            Assert.Null(user);
        }

        [Fact]
        public void GetData_MissingDatabase_IsConnectionError()
        {
            System.Data.DataTable dt;
            string conn = "Driver={SQL Server};Server=localhost;Port=5432;Database=nosuchdb;UID=tntlib;PWD=tntlib;";
            // A database that does not exist should make GetData return this fixed
            // connection-error text instead of throwing.
            Assert.Equal("FRIMS Database Connection Error.", new DataProMs().GetData(conn, "SELECT 1", out dt));
        }
    }
}
