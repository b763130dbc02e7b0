using System.Data.Odbc;

namespace TntLib
{
    public class UpdateCubeDel
    {
        private const string connstrm = "Driver={SQL Server};Server=webserver.example\\SQLEXPRESS;UID=sa;PWD=<password>;DATABASE=MinovioMobile";

        public string Delete()
        {
            string error = null;
            return error;
        }
    }
}
