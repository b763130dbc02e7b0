/*
 * Replays SQL statements queued in the SaveCubeData table against the connstra database, then
 * marks each one done. Update reads rows not yet marked and not flagged as test data, and runs
 * each row's Querys text through UpdateAS400Db. Only when that succeeds does it call UpdateSqlDb
 * to set Updated and the day. Every step opens and closes its own connection, and errors are
 * collected per row instead of stopping the batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Configuration;

namespace TntLib
{

    public class UpdateCubeUpd
    {
        /// <summary>
        /// Read from appSettings by key, falling back to the inline value; connstra runs the stored
        /// statements, connstrm holds the queue table.
        /// </summary>
        private static readonly string connstra = ConfigurationManager.AppSettings["connstra"] ?? "Driver={iSeries Access ODBC DRIVER};System=203.0.113.10;DSN=AS400;UID=<user>;PWD=<password>;Protocol=TCPIP";
        private static readonly string connstrm = ConfigurationManager.AppSettings["connstrm"] ?? "Driver={SQL Server};Server=webserver.example\\SQLEXPRESS;UID=sa;PWD=<password>;DATABASE=MinovioMobile";

        /// <summary>
        /// Returns every error met, and the list is empty when all rows were applied and marked. A
        /// read failure gives a single entry and runs nothing.
        /// </summary>
        public List<String> Update()
        {
            List<String> errors = new List<String>();
            DataTable dt = null;
            string readError = null;
            readError = GetSqlDbData(out dt);
            if (readError == null)//Get data from SQL db successfully.
            {
                if (dt != null && dt.Rows != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        String id = dr["ID"].ToString();
                        String sql = dr["Querys"].ToString();
                        //1.开始更新AS400数据
                        string as400Error = UpdateAS400Db(sql);
                        // Marking follows only a successful statement, so a failed row stays
                        // pending for the next run. A row whose mark fails will have its statement
                        // run again.
                        if (as400Error == null)
                        {
                            //2.更新AS400成功，开始更新SQL Server数据
                            string markError = UpdateSqlDb(id);
                            if (markError != null)
                                errors.Add(markError);
                        }
                        else
                        {
                            errors.Add(as400Error);
                        }
                    }
                }
            }
            else
            {
                errors.Add(readError);
            }
            return errors;
        }

        /// <summary>
        /// Loads ID and Querys for rows whose Updated is null or empty and whose TestData is not
        /// '1'. Returns null or the exception message, and dt stays null if the connection can't
        /// open.
        /// </summary>
        public string GetSqlDbData(out DataTable dt)
        {
            String error = null;
            dt = null;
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
                OdbcDataReader dr = null;
                try
                {
                    // TestData<>'1' is not true for NULL, so the explicit is null test keeps
                    // untagged rows.
                    String sql = "SELECT ID, Querys FROM MinovioMobile.dbo.SaveCubeData WHERE (Updated is null or Updated = '') AND (TestData<>'1' or TestData is null)";
                    cmd = new OdbcCommand(sql, conn);
                    dr = cmd.ExecuteReader();
                    dt = new DataTable();
                    dt.Load(dr);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                finally
                {
                    // Errors while closing the reader are swallowed so they never replace the
                    // query's own error.
                    if (dr != null)
                    {
                        try
                        {
                            dr.Close();
                            dr.Dispose();
                        }
                        catch
                        {
                        }
                    }
                    if (cmd != null) cmd.Dispose();
                }
            }
            return error;
        }

        /// <summary>
        /// Executes the stored text as given and returns null on success or the exception message;
        /// the affected row count is ignored.
        /// </summary>
        public string UpdateAS400Db(String sql)
        {
            String error = null;
            using (OdbcConnection conn = new OdbcConnection(connstra))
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
                    cmd = new OdbcCommand(sql, conn);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                finally
                {
                    if (cmd != null) cmd.Dispose();
                }
            }
            return error;
        }

        /// <summary>
        /// Sets Updated to '1' and UpdateDay to today's yyyyMMdd for the given ID. An ID that
        /// matches nothing updates no row and still returns null.
        /// </summary>
        public string UpdateSqlDb(String id)
        {
            String error = null;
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
                    String day = DateTime.Now.ToString("yyyyMMdd");
                    // The day string comes only from date formatting, always eight digits, while
                    // the ID is bound through the positional marker.
                    String sql = "UPDATE MinovioMobile.dbo.SaveCubeData SET Updated='1', UpdateDay='" + day + "' WHERE ID=?";
                    cmd = new OdbcCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@id", id ?? "");
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                finally
                {
                    if (cmd != null) cmd.Dispose();
                }
            }
            return error;
        }
    }

}
