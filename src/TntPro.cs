/*
 * Reads rows from an ODBC database by a single key. Each public method passes a fixed
 * parameterized SELECT and one key value to GetData, which opens its own connection, fills a
 * DataTable and returns either null or an error message. Callers must check that string before
 * trusting the out table.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Odbc;

namespace TntLib
{
    public class TntPro
    {
        private static readonly string connstrm = ConfigurationManager.AppSettings["connstrm"] ?? "Driver={SQL Server};Server=webserver.example\\SQLEXPRESS;UID=sa;PWD=<password>;DATABASE=MinovioMobile";

        public String GetUserInfo(String cellno, out DataTable dt)
        {
            return GetData("SELECT CellNo, ExpireDate FROM MinovioMobile.dbo.TntUser WHERE CellNo=?", cellno, out dt);
        }

        public String GetPortalData(String proNo, out List<DataTable> list)
        {
            DataTable dt;
            list = new List<DataTable>();
            String error = GetData("SELECT ProNo, Shipper, Consignee, Status FROM MinovioMobile.dbo.PortalData WHERE ProNo=?", proNo, out dt);
            // On failure the list is left empty rather than holding a null table.
            if (error == null) list.Add(dt);
            return error;
        }

        public String GetAppointmentInfo(String proNo, out DataTable dt)
        {
            return GetData("SELECT ProNo, ApptDate, ApptTime FROM MinovioMobile.dbo.Appointment WHERE ProNo=?", proNo, out dt);
        }

        /// <summary>
        /// A connection failure and a query failure return different messages. When the connection
        /// cannot be opened, dt stays null.
        /// </summary>
        private String GetData(String sql, String value, out DataTable dt)
        {
            String error = null;
            dt = null;
            using (OdbcConnection conn = new OdbcConnection(connstrm))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception)
                {
                    return "Database Connection Error.";
                }
                OdbcCommand cmd = null;
                OdbcDataReader dr = null;
                try
                {
                    cmd = new OdbcCommand(sql, conn);
                    // ODBC binds parameters by position to the ? marker, so the name is ignored. A
                    // null key is sent as an empty string.
                    cmd.Parameters.AddWithValue("@value", value ?? "");
                    dr = cmd.ExecuteReader();
                    dt = new DataTable();
                    dt.Load(dr);
                }
                catch (Exception)
                {
                    error = "Error for Database Get Data Operation.";
                }
                finally
                {
                    // The reader and command are released here; the using block disposes the
                    // connection afterwards.
                    if (dr != null) dr.Close();
                    if (cmd != null) cmd.Dispose();
                }
            }
            return error;
        }
    }
}
