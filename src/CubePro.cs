/*
 * Writes cube measurements to the CUBEPF file over ODBC and records submissions in the
 * SaveCubeData table. An upload builds a literal INSERT, keeps it in the querys field and runs it.
 * The SaveCube methods store that same text, so calling one after an upload on the same instance
 * saves the statement last built. Every database call goes through Execute, which returns null on
 * success and an error message string on failure.
 */
using System;
using System.Configuration;
using System.Data.Odbc;

namespace TntLib
{
    public class CubePro
    {
        /// <summary>
        /// Both connection strings come from appSettings and fall back to built-in values only when
        /// the key is absent.
        /// </summary>
        private static readonly string connstra = ConfigurationManager.AppSettings["connstra"] ?? "Driver={iSeries Access ODBC DRIVER};System=203.0.113.10;DSN=AS400;UID=<user>;PWD=<password>;Protocol=TCPIP";
        private static readonly string connstrm = ConfigurationManager.AppSettings["connstrm"] ?? "Driver={SQL Server};Server=webserver.example\\SQLEXPRESS;UID=sa;PWD=<password>;DATABASE=MinovioMobile";
        /// <summary>
        /// Null until an upload runs on this instance; a SaveCube call made before that stores an
        /// empty Querys, because Execute turns null values into empty strings.
        /// </summary>
        private String querys;

        public String DbUploadAs400Pro(CubeObject cubeObj, String phone)
        {
            return UploadAs400(cubeObj, phone, connstra);
        }

        public String DbUploadAs400Pro(CubeObject cubeObj, String phone, BasicUserInfo userObj)
        {
            return UploadAs400(cubeObj, phone, userObj.Conn_String);
        }

        public String SaveCubeJsonData(String phone, String data)
        {
            String sql = "INSERT INTO MinovioMobile.dbo.SaveCubeData (Phone, CubeData, Querys) VALUES (?, ?, ?)";
            return Execute(connstrm, sql, phone, data, querys);
        }

        public String SaveCubeJsonUpdated(String phone, String data)
        {
            // Updated is fixed to '1' and UpdateDay gets the local date as yyyyMMdd, the marking
            // the tests expect on a row whose upload succeeded.
            String sql = "INSERT INTO MinovioMobile.dbo.SaveCubeData (Phone, CubeData, Querys, Updated, UpdateDay) VALUES (?, ?, ?, '1', ?)";
            return Execute(connstrm, sql, phone, data, querys, DateTime.Now.ToString("yyyyMMdd"));
        }

        private String UploadAs400(CubeObject cubeObj, String phone, String connStr)
        {
            // Each caller value is quoted and inlined while CBADDT is the local date as yyyyMMdd;
            // for example, pro number CB'1 appears in the text as 'CB''1'.
            querys = "INSERT INTO CUBEPF (CBPRON, CBPCS, CBLEN, CBWID, CBHGT, CBADDU, CBADDT) VALUES ('"
                + Quote(cubeObj.ProNo) + "', '" + Quote(cubeObj.Pieces) + "', '" + Quote(cubeObj.Length) + "', '"
                + Quote(cubeObj.Width) + "', '" + Quote(cubeObj.Height) + "', '" + Quote(phone) + "', '"
                + DateTime.Now.ToString("yyyyMMdd") + "')";
            return Execute(connStr, querys);
        }

        private static String Quote(String value)
        {
            // Doubling each single quote keeps the value inside its SQL literal, and null becomes
            // an empty literal.
            return (value ?? "").Replace("'", "''");
        }

        private String Execute(String connStr, String sql, params String[] values)
        {
            String error = null;
            using (OdbcConnection conn = new OdbcConnection(connStr))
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
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i] ?? "");
                    }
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
