/*
 * Deletes every SaveCubeData row whose Updated column is '1' in the MinovioMobile database over
 * ODBC. Delete returns null on success, or the exception message if opening the connection or
 * running the delete fails. The number of deleted rows is not reported.
 */
using System;
using System.Data.Odbc;
using System.Configuration;

namespace TntLib
{
    public class UpdateCubeDel
    {
        /// <summary>
        /// Read from the connstrm app setting, with the built-in string used only when that setting
        /// is absent.
        /// </summary>
        private static readonly string connstrm = ConfigurationManager.AppSettings["connstrm"] ?? "Driver={SQL Server};Server=webserver.example\\SQLEXPRESS;UID=sa;PWD=<password>;DATABASE=MinovioMobile";

        public string Delete()
        {
            string error = null;
            using (OdbcConnection conn = new OdbcConnection(connstrm))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    return error;
                }
                OdbcCommand cmd = null;
                try
                {
                    String sql = "DELETE FROM MinovioMobile.dbo.SaveCubeData WHERE Updated='1'";
                    cmd = new OdbcCommand(sql, conn);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                finally
                {
                    // Only the command is disposed here; the using block closes the connection.
                    if (cmd != null) cmd.Dispose();
                }
            }
            return error;
        }
    }
}
