/*
 * GetImg treats any non-null string from CheckUser as a refusal and returns null. Otherwise it
 * returns DownloadFile's stream for ProNo, ImgType and ImgName.
 */
using System;
using System.Data.Odbc;

namespace TntLib
{
    public class Service
    {
        public System.IO.Stream GetImg(String CellNo, String ProNo, String ImgType, String ImgName)
        {
            Process process = new Process();
            String r = process.CheckUser(CellNo);
            if (r != null)
            {
                return null;
            }
            return process.DownloadFile(ProNo, ImgType, ImgName);
        }
    }
}
