/*
 * Checks the cube path against real databases: a direct upload, a failed upload whose statement is
 * saved and later replayed, replay failures, and removal of finished rows. The constructor empties
 * SaveCubeData and removes CB-prefixed CUBEPF rows before each test, so no test replays or deletes
 * another's rows.
 */
using System;
using System.Data;
using Xunit;

namespace TntLib.Tests
{
    // One class: UpdateCubeUpd.Update and UpdateCubeDel.Delete act on every row of SaveCubeData.
    public class CubeTests
    {
        /// <summary>
        /// Matches the yyyyMMdd text CubePro writes into CBADDT and UpdateDay.
        /// </summary>
        private readonly string today = DateTime.Now.ToString("yyyyMMdd");

        public CubeTests()
        {
            Db.Exec("connstrm", "DELETE FROM dbo.SaveCubeData");
            // Only pro numbers starting with CB are removed, so every cube these tests upload uses
            // that prefix.
            Db.Exec("connstra", "DELETE FROM CUBEPF WHERE CBPRON LIKE 'CB%'");
        }

        private static CubeObject Cube(string proNo)
        {
            CubeObject cube = new CubeObject();
            cube.ProNo = proNo;
            cube.Pieces = "3";
            cube.Length = "48";
            cube.Width = "40";
            cube.Height = "52";
            return cube;
        }

        private static DataTable Saved(string phone)
        {
            return Db.Query("connstrm", "SELECT Querys, Updated, UpdateDay, CubeData FROM dbo.SaveCubeData WHERE Phone=?", phone);
        }

        private static DataTable Cubepf(string proNo)
        {
            return Db.Query("connstra", "SELECT CBPCS, CBLEN, CBWID, CBHGT, CBADDU, CBADDT FROM CUBEPF WHERE CBPRON=?", proNo);
        }

        [Fact]
        public void SubmitCubeInfo_UploadsTheCubeAsSentAndSavesItDone()
        {
            // The apostrophe in CB'1 checks that a quote survives the literal INSERT and reads
            // back unchanged.
            Assert.Null(new Process().SubmitCubeInfo(Cube("CB'1"), "5550505001", "{\"pro\":\"CB'1\"}"));
            Assert.Equal(new object[] { "3", "48", "40", "52", "5550505001", today }, Cubepf("CB'1").Rows[0].ItemArray);
            DataTable saved = Saved("5550505001");
            Assert.Equal("1", saved.Rows[0]["Updated"]);
            Assert.Equal("{\"pro\":\"CB'1\"}", saved.Rows[0]["CubeData"]);
        }

        [Fact]
        public void SubmitCubeInfo_As400Down_SavesPendingThenUpdateReplaysIt()
        {
            BasicUserInfo user = new BasicUserInfo();
            // A localhost connection on port 1 is expected to fail, so the submission must still
            // return null and leave the statement pending with Updated null.
            user.Conn_String = "Driver={iSeries Access ODBC DRIVER};Server=localhost;Port=1;Database=as400;";
            Assert.Null(new Process().SubmitCubeInfo(Cube("CB2"), "5550505002", "{}", user));
            Assert.Empty(Cubepf("CB2").Rows);
            DataTable saved = Saved("5550505002");
            Assert.StartsWith("INSERT INTO CUBEPF", saved.Rows[0]["Querys"].ToString());
            Assert.Equal(DBNull.Value, saved.Rows[0]["Updated"]);

            // Update is expected to return no errors after it runs the saved statement into CUBEPF
            // and marks the row with Updated '1' and today's UpdateDay.
            Assert.Empty(new UpdateCubeUpd().Update());
            Assert.Single(Cubepf("CB2").Rows);
            saved = Saved("5550505002");
            Assert.Equal("1", saved.Rows[0]["Updated"]);
            Assert.Equal(today, saved.Rows[0]["UpdateDay"]);
        }

        [Fact]
        public void Update_RefusedStatement_ReturnsItsErrorAndStaysPending()
        {
            // NOSUCHFILE makes the saved statement fail on replay, giving exactly one error and
            // leaving Updated null.
            Db.Exec("connstrm", "INSERT INTO dbo.SaveCubeData (Phone, Querys) VALUES ('5550505003', 'INSERT INTO NOSUCHFILE VALUES (1)')");
            Assert.Single(new UpdateCubeUpd().Update());
            Assert.Equal(DBNull.Value, Saved("5550505003").Rows[0]["Updated"]);
        }

        [Fact]
        public void Update_MarkingFailsAfterUpload_ReturnsTheErrorAndStaysPending()
        {
            Db.Exec("connstrm", "INSERT INTO dbo.SaveCubeData (Phone, Querys) VALUES ('5550505006', 'INSERT INTO CUBEPF (CBPRON) VALUES (''CB6'')')");
            // Revoking UPDATE lets the CUBEPF insert succeed while marking the row fails; the
            // finally restores the grant even if the assertion throws, so later tests can still
            // mark rows.
            Db.Exec("connstrm", "REVOKE UPDATE ON dbo.SaveCubeData FROM tntlib");
            try
            {
                Assert.Single(new UpdateCubeUpd().Update());
            }
            finally
            {
                Db.Exec("connstrm", "GRANT UPDATE ON dbo.SaveCubeData TO tntlib");
            }
            Assert.Single(Cubepf("CB6").Rows);
            Assert.Equal(DBNull.Value, Saved("5550505006").Rows[0]["Updated"]);
        }

        [Fact]
        public void Delete_RemovesDoneRowsOnly()
        {
            // One done row and one pending row show that Delete removes rows with Updated '1'
            // only.
            Db.Exec("connstrm", "INSERT INTO dbo.SaveCubeData (Phone, Updated) VALUES ('5550505004', '1'), ('5550505005', NULL)");
            Assert.Null(new UpdateCubeDel().Delete());
            Assert.Empty(Saved("5550505004").Rows);
            Assert.Single(Saved("5550505005").Rows);
        }
    }
}
