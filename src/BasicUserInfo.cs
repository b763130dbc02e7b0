/*
 * Holds a user's identifying strings and a connection string as plain get/set properties with no
 * checks, so any value, including null, is stored exactly as given and read back unchanged.
 */
using System;

namespace TntLib
{
    public class BasicUserInfo
    {
        private String asset_ID;
        private String dept_ID;
        private String cust_ID;
        private String asset_AppName;
        private String asset_Phone;
        /// <summary>
        /// CubePro.DbUploadAs400Pro passes this value unchanged as the whole ODBC connection string
        /// for the upload.
        /// </summary>
        private String conn_String;

        public String Asset_ID
        {
            get { return asset_ID; }
            set { asset_ID = value; }
        }

        public String Dept_ID
        {
            get { return dept_ID; }
            set { dept_ID = value; }
        }

        public String Cust_ID
        {
            get { return cust_ID; }
            set { cust_ID = value; }
        }

        public String Asset_AppName
        {
            get { return asset_AppName; }
            set { asset_AppName = value; }
        }

        public String Asset_Phone
        {
            get { return asset_Phone; }
            set { asset_Phone = value; }
        }

        public String Conn_String
        {
            get { return conn_String; }
            set { conn_String = value; }
        }
    }
}
