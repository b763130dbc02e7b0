/*
 * Looks up the asset, department and customer for a phone number in a SQL Server database over
 * ODBC. It hands the result back either as a BasicUserInfo or as a raw DataTable. The
 * BasicUserInfo overload calls the DataTable overload, which builds the query and passes it to
 * GetData. Each method returns an error message string, with null meaning success, and puts its
 * data in an out parameter.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Configuration;

namespace TntLib
{
    public class DataProMs
    {
        /// <summary>
        /// Read from the db_frims app setting, with the built-in string used only when that setting
        /// is absent.
        /// </summary>
        public static readonly string db_frims = ConfigurationManager.AppSettings["db_frims"] ?? "Driver={SQL Server};Server=frims-data.example;Database=Brims;UID=sa;PWD=<password>;";

        public string GetUserInfo(string cellno, out BasicUserInfo bUserInfo)
        {
            String error = null;
            bUserInfo = null;
            DataTable dt;
            // A null error with bUserInfo still null means no row matched, so callers must check
            // both. When several rows match, only the first is used.
            error = GetUserInfo(cellno, out dt);
            if (error == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    bUserInfo = new BasicUserInfo();
                    bUserInfo.Asset_ID = dr["Asset_ID"].ToString();
                    bUserInfo.Dept_ID = dr["Dept_ID"].ToString();
                    bUserInfo.Cust_ID = dr["Cust_ID"].ToString();
                    // TrimEnd drops trailing whitespace that may pad the stored text.
                    bUserInfo.Asset_AppName = dr["Asset_AppName"].ToString().TrimEnd();
                    bUserInfo.Asset_Phone = dr["Asset_Phone"].ToString().TrimEnd();
                    try
                    {
                        // When the LEFT JOINs find no customer, the column holds DBNull, and
                        // ToString then gives an empty Conn_String.
                        if (dr["Cust_As_Cstr"] != null)
                        {
                            bUserInfo.Conn_String = dr["Cust_As_Cstr"].ToString().TrimEnd();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On this failure bUserInfo stays filled in apart from Conn_String, yet
                        // the message is still returned.
                        error = ex.Message;
                    }
                }
            }
            return error;
        }

        public string GetUserInfo(string cellno, out DataTable dt)
        {
            String error = null;
            dt = null;
            //check 1xxxxxxxxxx or xxxxxxxxxx
            string cn0 = cellno;
            string cn1 = cellno;
            int len = cellno.Length;
            // Both forms are searched. "5551234567" gives cn0 "5551234567" and cn1 "15551234567",
            // and "15551234567" gives cn0 "5551234567". Other lengths search the input unchanged,
            // and a null cellno throws here.
            if (len == 10)
            {
                cn1 = "1" + cellno;
            }
            else if (len == 11)
            {
                cn0 = cellno.Substring(1);
            }
            // Doubling single quotes keeps any quote inside the SQL string literal.
            cn0 = cn0.Replace("'", "''");
            cn1 = cn1.Replace("'", "''");
            string sql = "SELECT A.Asset_ID, A.Dept_ID, B.Cust_ID, A.Asset_AppName, A.Asset_Phone, C.Cust_As_Cstr FROM Brims.dbo.Asset AS A LEFT JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID LEFT JOIN Brims.dbo.Customer AS C ON C.Cust_ID=B.Cust_ID WHERE A.Asset_Phone='" + cn0 + "' OR A.Asset_Phone='" + cn1 + "'";
            error = GetData(db_frims, sql, out dt);
            return error;
        }

        public string GetData(string connString, string sql, out DataTable dt)
        {
            String error = null;
            dt = null;
            using (OdbcConnection conn = new OdbcConnection(connString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    // The caller gets this fixed text; the exception message is dropped.
                    return "FRIMS Database Connection Error.";
                }
                OdbcCommand cmd = null;
                OdbcDataReader dr = null;
                try
                {
                    cmd = new OdbcCommand(sql, conn);
                    dr = cmd.ExecuteReader();
                    dt = new DataTable();
                    dt.Load(dr);
                }
                catch (Exception ex)
                {
                    // If ExecuteReader fails, dt stays null. If Load fails, dt is a new table that
                    // may be partly filled.
                    error = "Error for FRIMS Database Get Data Operation.";
                }
                finally
                {
                    // The reader is closed before the command is disposed, and the using block
                    // then closes the connection.
                    if (dr != null) dr.Close();
                    if (cmd != null) cmd.Dispose();
                }
            }
            return error;
        }
    }
}
