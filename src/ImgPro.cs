/*
 * Looks up stored image file paths for a pro number and document type in the imaging database. It
 * can then list their file names, stream one back as PNG, merge files into a multipage TIFF, or
 * build a local folder tree to receive copies. GetImgPath is the shared query step: GetImgInfo and
 * DownloadFile both call it and treat a non-null return as an error message. PrepareImgPath must
 * run before PrepareFilePrefix, because it sets the imgSavePath field the prefix is built from.
 * Errors come back as returned strings, with null meaning success, rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Configuration;

namespace TntLib
{
    /// <summary>
    /// Instances carry only imgSavePath as state, and Process creates a new ImgPro for each call it
    /// handles.
    /// </summary>
    class ImgPro
    {
        /// <summary>
        /// Connection strings come from appSettings when the key is present; the inline value is
        /// used only when the key is missing.
        /// </summary>
        private static readonly string DB_CON_STR_BIL = ConfigurationManager.AppSettings["DB_CON_STR_BIL"] ?? "Driver={SQL Server};Server=billing.example\\billing;Database=fiodata;UID=sa;PWD=<password>;";
        /// <summary>
        /// Passed by DownloadFile and GetImgInfo as the ConStr argument of GetImgPath.
        /// </summary>
        private static readonly string DB_CON_STR_IMG = ConfigurationManager.AppSettings["DB_CON_STR_IMG"] ?? "Driver={SQL Server};Server=imagingsrv.example;Database=fiodata;UID=sa;PWD=<password>;";
        /// <summary>
        /// Starting target folder, replaced by PrepareImgPath once its whole folder chain exists;
        /// PrepareFilePrefix reads it.
        /// </summary>
        private String imgSavePath = "C:\\projects\\clarkelink_08\\imaging\\";
        /// <summary>
        /// Parent folders that PrepareImgPath creates one level at a time, outermost first, before
        /// adding the per-request subfolders.
        /// </summary>
        private const String SRV_PATH0 = "C:\\projects\\";
        private const String SRV_PATH1 = "C:\\projects\\mdt\\";
        private const String SRV_PATH = "C:\\projects\\mdt\\imaging\\";

        /// <summary>
        /// Returns the first stored image whose file name equals ImgName exactly, re-encoded as PNG
        /// in a new MemoryStream. A null return covers a lookup error, no rows, no name match and a
        /// failed share connection, so callers can't tell these cases apart.
        /// </summary>
        public System.IO.Stream DownloadFile(String ProNo, String ImgType, String ImgName)
        {
            List<String> list;
            String pe = GetImgPath(ProNo, ImgType, DB_CON_STR_IMG, out list);
            // GetImgPath returns null on success, so any string here is an error message and the
            // download yields null.
            if (pe != null) return null;
            if (list.Count == 0) return null;
            for (int i = 0; i < list.Count; i++)
            {
                String file = list[i];
                FileInfo fi = new FileInfo(file);
                // Only the name part is compared, so rows in different folders with the same name
                // resolve to the first one listed.
                if (ImgName == fi.Name)
                {
                    // For a path on a network share this gives the share root, which ConnectShared
                    // must connect before the file can be opened.
                    string Dir = Directory.GetDirectoryRoot(file);
                    int error;
                    if (SharedDir.ConnectShared(Dir, @"corp.example\svcuser", ConfigurationManager.AppSettings["SharePassword"], out error))
                    {
                        using (Stream input = System.IO.File.OpenRead(file))
                        {
                            using (Image image = Image.FromStream(input))
                            {
                                // The stream is handed to the caller undisposed; the source file
                                // and decoded image are released by the using blocks.
                                MemoryStream memoryStream = new MemoryStream();
                                image.Save(memoryStream, ImageFormat.Png);
                                // Rewind so the reader starts at the first PNG byte rather than at
                                // the end left by Save.
                                memoryStream.Position = 0;
                                return memoryStream;
                            }
                        }
                    }
                }//end if
            }//end for
            return null;
        }

        /// <summary>
        /// Fills listImgFiles with only the file names, without folders, of every stored path, and
        /// returns GetImgPath's error unchanged. The list is always new, and it is empty on error
        /// or when there are no rows.
        /// </summary>
        public String GetImgInfo(String ProNo, String ImgType, out List<String> listImgFiles)
        {
            listImgFiles = new List<String>();
            List<String> list;
            String pe = GetImgPath(ProNo, ImgType, DB_CON_STR_IMG, out list);
            if (pe != null) return pe;
            if (list.Count == 0) return pe;
            for (int i = 0; i < list.Count; i++)
            {
                String file = list[i];
                FileInfo fi = new FileInfo(file);
                listImgFiles.Add(fi.Name);
            }
            return pe;
        }

        /// <summary>
        /// Joins IMGPath to IMGFind on ippathkey, matching Find01 to ProNo and DTId to the DocType
        /// whose Xref is ImgType, and collects each IPPath. Returns null on success, or the same
        /// fixed message for both open and query failures. list is always initialised, so it is
        /// never null, even on error.
        /// </summary>
        public String GetImgPath(String ProNo, String ImgType, String ConStr, out List<String> list)
        {
            String error = null;
            list = new List<String>();
            using (OdbcConnection conn = new OdbcConnection(ConStr))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    error = "Database Connection Error.";
                    return error;
                }

                OdbcCommand cmd = null;
                OdbcDataReader dr = null;
                try
                {
                    // ODBC uses positional ? markers, so the parameters below bind by order, ProNo
                    // first, not by their names.
                    String sql = "SELECT A.IPPath from fiodata.dbo.IMGPath AS A, fiodata.dbo.IMGFind AS B WHERE A.ippathkey = B.ippathkey AND B.Find01=? AND B.DTId=(SELECT DTId FROM fiodata.dbo.DocType WHERE Xref=?)";
                    cmd = new OdbcCommand(sql, conn);
                    // Null inputs are sent as empty strings so each marker always has a value.
                    cmd.Parameters.AddWithValue("@proNo", ProNo ?? "");
                    cmd.Parameters.AddWithValue("@imgType", ImgType ?? "");
                    dr = cmd.ExecuteReader();

                    // All rows are read into the table before the using block closes the
                    // connection.
                    DataTable dt = new DataTable();
                    dt.Load(dr);
                    foreach (DataRow row in dt.Rows)
                    {
                        // TrimEnd strips trailing spaces, such as fixed-length column padding, so
                        // later FileInfo names can equal ImgName.
                        String path = row["IPPath"].ToString().TrimEnd();
                        list.Add(path);
                    }
                }
                catch (Exception ex)
                {
                    error = "Database Connection Error.";
                }
            }
            return error;
        }

        /// <summary>
        /// Writes every page of every source, in list order, into one LZW-compressed TIFF at
        /// Filename. Each source first goes through ImgExt.Tiff.GetBitonalImg. The first page
        /// overall is cloned and saved with MultiFrame, and later pages are appended to that clone
        /// with SaveAdd. An exception from the conversion returns its message at once, and an empty
        /// sources list writes nothing and returns null.
        /// </summary>
        public String CreateMultipageTIF(List<String> sources, String Filename)
        {
            String error = null;
            ImageCodecInfo info = null;
            // Picks the installed TIFF encoder by MIME type; the first Save needs it to apply the
            // encoder parameters.
            foreach (ImageCodecInfo ice in ImageCodecInfo.GetImageEncoders())
            {
                if (ice.MimeType == "image/tiff")
                {
                    info = ice;
                    break;
                }
            }
            // Param[0] holds compression and Param[1] the save flag, which differs between the
            // first page and the rest.
            EncoderParameters eps = new EncoderParameters(2);

            var firstFrame = true;
            System.Drawing.Image imgTarget = null;

            for (int i = 0; i < sources.Count; i++)
            {
                if (!File.Exists(sources[i]))
                {
                    error = "Image File Error.";
                }
                Image frames;
                try
                {
                    frames = ImgExt.Tiff.GetBitonalImg(sources[i]);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    eps.Dispose();
                    if (imgTarget != null) imgTarget.Dispose();
                    return error;
                }
                // Pages are counted and selected along the source's first frame dimension; a
                // three-page file gives frameNumPage 3, so j runs 0, 1, 2.
                Guid objGuid = frames.FrameDimensionsList[0];
                FrameDimension frameDimensionPage = new FrameDimension(objGuid);
                int frameNumPage = frames.GetFrameCount(frameDimensionPage);
                for (int j = 0; j < frameNumPage; j++)
                {
                    // The active frame decides which page Clone and SaveAdd see.
                    frames.SelectActiveFrame(frameDimensionPage, j);

                    eps.Param[0] = new EncoderParameter(Encoder.Compression, Convert.ToInt32(EncoderValue.CompressionLZW));
                    if (firstFrame)
                    {
                        // The clone stays open as the multi-frame target for pages from all later
                        // sources, so it is disposed only after the loop.
                        imgTarget = (Image)frames.Clone();
                        eps.Param[1] = new EncoderParameter(Encoder.SaveFlag, Convert.ToInt32(EncoderValue.MultiFrame));
                        imgTarget.Save(Filename, info, eps);
                        firstFrame = false;
                    }
                    else
                    {
                        eps.Param[1] = new EncoderParameter(Encoder.SaveFlag, Convert.ToInt32(EncoderValue.FrameDimensionPage));
                        // Appends the currently selected page of frames to the file opened by the
                        // first Save.
                        imgTarget.SaveAdd(frames, eps);
                    }
                }
                // Each source is released after its pages are appended; imgTarget is its own clone
                // and stays usable.
                frames.Dispose();
            }
            // The success path releases the same objects as the catch block does.
            eps.Dispose();
            if (imgTarget != null) imgTarget.Dispose();
            return error;
        }

        /// <summary>
        /// Creates the fixed server folders, then CellNo, ProNo and ImgType subfolders, stopping at
        /// the first error. Only when every level exists is the final folder stored in imgSavePath.
        /// For example, CellNo A, ProNo 123 and ImgType POD give SRV_PATH + A\123\POD\.
        /// </summary>
        public String PrepareImgPath(String CellNo, String ProNo, String ImgType)
        {
            String error = null;
            //CreatePath       
            error = CreateDir(SRV_PATH0);
            if (error != null) return error;

            error = CreateDir(SRV_PATH1);
            if (error != null) return error;

            error = CreateDir(SRV_PATH);
            if (error != null) return error;

            // Parts are joined as given; a value holding a backslash adds levels, which
            // CreateDirectory makes in one call.
            String path = SRV_PATH + CellNo + "\\";
            error = CreateDir(path);
            if (error != null) return error;

            path = path + ProNo + "\\";
            error = CreateDir(path);
            if (error != null) return error;

            path = path + ImgType + "\\";
            error = CreateDir(path);
            if (error != null) return error;
            imgSavePath = path;

            return error;
        }

        /// <summary>
        /// Builds imgSavePath + ProNo-ImgType-, for example ending in 123-POD-, so the result
        /// depends on the last successful PrepareImgPath on this instance.
        /// </summary>
        public String PrepareFilePrefix(String ProNo, String ImgType)
        {
            return imgSavePath + ProNo + "-" + ImgType + "-";
        }

        /// <summary>
        /// Returns null if mPath already exists, keeping its permissions, or once it is created. A
        /// new folder also gets a FullControl allow rule for the account the process runs as. Any
        /// failure, including in the ACL step after the folder is made, becomes a Create Path error
        /// message.
        /// </summary>
        public String CreateDir(String mPath)
        {
            String error = null;
            try
            {
                if (System.IO.Directory.Exists(mPath)) return error;
                System.IO.Directory.CreateDirectory(mPath);
                var dSecurity = System.IO.Directory.GetAccessControl(mPath);
                dSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().User,
                    System.Security.AccessControl.FileSystemRights.FullControl,
                    System.Security.AccessControl.AccessControlType.Allow));
                System.IO.Directory.SetAccessControl(mPath, dSecurity);
            }
            catch (Exception ex)
            {
                error = "Create Path - Error: " + ex.Message;
            }
            return error;
        }

        /// <summary>
        /// Copies only when desFile is absent; an existing destination counts as success and is
        /// never overwritten.
        /// </summary>
        public String FileCopy(String srcFile, String desFile)
        {
            String error = null;
            try
            {
                if (System.IO.File.Exists(desFile)) return error;
                System.IO.File.Copy(srcFile, desFile);
            }
            catch (Exception ex)
            {
                error = "File Copy - Error: " + ex.Message;
            }
            return error;
        }
    }
}
