/*
 * Request-level entry points check a caller by cell number, fetch portal and appointment data,
 * expose image lookups and submit cube data. Each method builds its own helper object (DataProMs,
 * TntPro, ImgPro or CubePro), so nothing is shared between calls. A helper's error string is
 * either wrapped in a Result or passed straight back, with null meaning success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;


namespace TntLib
{
    public class Process
    {
        /// <summary>
        /// Returns null when DataProMs finds the user. Otherwise it returns an Error Result holding
        /// either the lookup message or Permission Denied when no user came back.
        /// </summary>
        public Result CheckUser(String cellno, out BasicUserInfo userObj)
        {
            string error = null;
            DataProMs dataPro = new DataProMs();
            userObj = null;
            error = dataPro.GetUserInfo(cellno, out userObj);
            if (error != null)
            {
                Result r = new Result();
                r.Title = "Error";
                r.Detail.Add(error);
                return r;
            }
            else
            {
                if (userObj == null)
                {
                    Result r = new Result();
                    r.Title = "Error";
                    r.Detail.Add("Permission Denied.");
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null only when TntPro finds a user row whose ExpireDate, read as a yyyyMMdd
        /// number, is later than today.
        /// </summary>
        public String CheckUser(String cellno)
        {
            string error = null;
            TntPro p = new TntPro();
            DataTable udt;

            //check user access rights
            string wcell = cellno;
            // A 10-digit number gets a leading 1, so 5551234567 becomes 15551234567; other lengths
            // are looked up as given.
            if (cellno.Length == 10) wcell = "1" + cellno;
            error = p.GetUserInfo(wcell, out udt);
            if (error != null)
            {
                return error;
            }
            if (udt == null || udt.Rows.Count == 0)
            {
                return "Permission Denied.";
            }
            DataRow ur = udt.Rows[0];
            string expireDay = ur["ExpireDate"].ToString().Trim();
            // In yyyyMMdd form, year, month and day digits run from most to least significant, so
            // the integers compare in calendar order.
            string today = DateTime.Now.ToString("yyyyMMdd");
            int ed = 0;
            int td = 0;
            try
            {
                ed = Convert.ToInt32(expireDay);
                td = Convert.ToInt32(today);
            }
            catch
            {
                // An empty or non-numeric ExpireDate counts as expired rather than as an error.
                return "User Access Expired.";
            }

            // Access ends on the expiry day itself, since equal values also fail.
            if (td >= ed) return "User Access Expired.";

            return error;
        }

        /// <summary>
        /// Returns TntPro's portal tables and, when that succeeds and an appointment table comes
        /// back, appends it last. An appointment error is returned even though list already holds
        /// the portal tables.
        /// </summary>
        public String GetPortalData(String proNo, out List<DataTable> list)
        {
            String error = null;
            list = new List<DataTable>();
            TntPro p = new TntPro();
            error = p.GetPortalData(proNo, out list);
            if (error == null)
            {
                DataTable appointment;
                error = p.GetAppointmentInfo(proNo, out appointment);
                if (error == null && appointment != null)
                {
                    list.Add(appointment);
                }
            }
            return error;
        }

        /// <summary>
        /// On error the Result has Title Error and the message in Detail. Otherwise Detail is
        /// replaced by the file names, which may be an empty list.
        /// </summary>
        public Result GetImgInfo(String ProNo, String ImgType)
        {
            Result r = new Result();
            ImgPro p = new ImgPro();
            List<String> list;
            String error = p.GetImgInfo(ProNo, ImgType, out list);
            if (error != null)
            {
                r.Title = "Error";
                r.Detail.Add(error);
            }
            else
                r.Detail = list;
            return r;
        }

        /// <summary>
        /// A null stream means the image was not found or could not be read.
        /// </summary>
        public System.IO.Stream DownloadFile(String ProNo, String ImgType, String ImgName)
        {
            ImgPro p = new ImgPro();
            return p.DownloadFile(ProNo, ImgType, ImgName);
        }

        /// <summary>
        /// Sends the cube through DbUploadAs400Pro, then saves the raw data for the phone. It uses
        /// SaveCubeJsonData when the upload returned a message and SaveCubeJsonUpdated when it
        /// returned null. Only the save call's result is returned.
        /// </summary>
        public string SubmitCubeInfo(CubeObject cubeObj, String phone, String data)
        {
            CubePro p = new CubePro();
            String res = p.DbUploadAs400Pro(cubeObj, phone);
            if (res != null)
            {
                res = p.SaveCubeJsonData(phone, data);
            }
            else
            {
                res = p.SaveCubeJsonUpdated(phone, data);
            }
            return res;
        }

        /// <summary>
        /// Runs exactly the same steps as the matching SubmitCubeInfo overload.
        /// </summary>
        public string UpdateCubeInfo(CubeObject cubeObj, String phone, String data)
        {
            CubePro p = new CubePro();
            String res = p.DbUploadAs400Pro(cubeObj, phone);
            if (res != null)
            {
                res = p.SaveCubeJsonData(phone, data);
            }
            else
            {
                res = p.SaveCubeJsonUpdated(phone, data);
            }
            return res;
        }

        /// <summary>
        /// Same sequence as the three-argument overload, but passes userObj to the upload.
        /// </summary>
        public string SubmitCubeInfo(CubeObject cubeObj, String phone, String data, BasicUserInfo userObj)
        {
            CubePro p = new CubePro();
            String res = p.DbUploadAs400Pro(cubeObj, phone, userObj);
            if (res != null)
            {
                res = p.SaveCubeJsonData(phone, data);
            }
            else
            {
                res = p.SaveCubeJsonUpdated(phone, data);
            }
            return res;
        }

        /// <summary>
        /// Identical to the four-argument SubmitCubeInfo.
        /// </summary>
        public string UpdateCubeInfo(CubeObject cubeObj, String phone, String data, BasicUserInfo userObj)
        {
            CubePro p = new CubePro();
            String res = p.DbUploadAs400Pro(cubeObj, phone, userObj);
            if (res != null)
            {
                res = p.SaveCubeJsonData(phone, data);
            }
            else
            {
                res = p.SaveCubeJsonUpdated(phone, data);
            }
            return res;
        }


    }

}
