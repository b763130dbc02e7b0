/*
 * Runs test SQL over ODBC on connection strings looked up by appSettings key, binding extra
 * arguments as positional parameters. Query loads the whole result into a DataTable before the
 * reader and connection are disposed, so the table stays usable after return; Exec discards the
 * affected row count.
 */
using System.Configuration;
using System.Data;
using System.Data.Odbc;

namespace TntLib.Tests
{
    // Stores and reads the tests' rows in the stand-in databases named by the App.config keys.
    static class Db
    {
        public static DataTable Query(string key, string sql, params object[] values)
        {
            using (OdbcConnection conn = Open(key))
            using (OdbcCommand cmd = Command(conn, sql, values))
            using (OdbcDataReader dr = cmd.ExecuteReader())
            {
                DataTable dt = new DataTable();
                dt.Load(dr);
                return dt;
            }
        }

        public static void Exec(string key, string sql, params object[] values)
        {
            using (OdbcConnection conn = Open(key))
            using (OdbcCommand cmd = Command(conn, sql, values))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private static OdbcConnection Open(string key)
        {
            OdbcConnection conn = new OdbcConnection(ConfigurationManager.AppSettings[key]);
            conn.Open();
            return conn;
        }

        private static OdbcCommand Command(OdbcConnection conn, string sql, object[] values)
        {
            OdbcCommand cmd = new OdbcCommand(sql, conn);
            // Values are added without a null check and bind to the ? markers by position, the @p
            // names only labelling them.
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }
    }
}
