/*
 * Static helpers for the program's file-system work: resolving and creating standard folders,
 * checking file extensions against the supported photo and movie lists, picking a free file name,
 * reading disk space for the import folder, and writing error reports. GetImportFolderPath
 * resolves the import folder from the preference object in the global data store, or falls back to
 * a default under My Videos. GetSnapshotPath and GetDiskUsed both build on it. Several getters
 * create their folder as a side effect of being called.
 */
using System;
using System.IO;
using System.Security;
using System.Windows;

using System.Text;

using Days.LrdImageItem;

namespace Days.LrdUtility
{
    public static class LrdFileOperation
    {
        /// <summary>
        /// These are compared case-insensitively against FileInfo.Extension, which includes the
        /// leading dot, so each entry must keep its dot.
        /// </summary>
        private static string[] SupportedMovieContainer = new string[] { ".mov", ".m2ts", ".mts", ".mp4", ".3gp", ".avi" };
        private static string[] SupportedPhotoContainer = new string[] { ".jpg", ".jpeg", ".png", ".bmp"};

        //フォルダパス系
        public static string GetMyDocmentFolderPath()
        {
            string strDocment = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return strDocment;
        }

        //Days用のフォルダパス
        public static string GetDaysFolderPath()
        {
            // Creates the folder under the roaming application data folder when missing, so the
            // returned folder exists unless creation throws.
            string strDaysFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + DaysCore.LrdDataFolder();
            if (!Directory.Exists(strDaysFolder))
            {
                Directory.CreateDirectory(strDaysFolder);
            }
            return strDaysFolder;
        }

        public static string GetMyVideosPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
        }

        public static string GetMyPicturesPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }
        public static string GetMyDesktopPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }
        public static string GetApplicationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
        public static string GetUserTempPath()
        {
            // GetTempPath already ends with a separator, so the name is appended directly; this
            // folder is not created here.
            return Path.GetTempPath() + "GV Browser\\";
        }
        public static string GetImportFolderPath()
        {
            LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();
            string path = GetMyVideosPath() + "\\GV Browser\\Library";
            string Default_path = path;
            bool bException = false;
            
            // The preference is used only when the object exists and its folder is non-null. An
            // empty string still counts as set, then makes CreateDirectory throw
            // ArgumentException, which falls back to the default.
            if (GD[LrdConstant.LrdGlobalConst.LRD_PREFERENCE_PAGE] != null &&
                ((LrdGlobalDataName.ImportPageDlg)GD[LrdConstant.LrdGlobalConst.LRD_PREFERENCE_PAGE]).strImportFolder != null)
            {
                //取り込みフォルダが指定されている場合はそれをGlobalから取り出す
                path = ((LrdGlobalDataName.ImportPageDlg)GD[LrdConstant.LrdGlobalConst.LRD_PREFERENCE_PAGE]).strImportFolder;
            }
            
            //指定された取り込みフォルダの存在チェック
            try
            {
                // Creating the chosen folder also serves as its check: any listed exception marks
                // it invalid. Exception types not listed still propagate to the caller.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (System.IO.DirectoryNotFoundException)
            { bException = true; }
            catch (System.NotSupportedException)
            { bException = true; }
            catch (System.IO.PathTooLongException)
            { bException = true; }
            catch (System.ArgumentNullException)
            { bException = true; }
            catch (System.IO.IOException)
            { bException = true; }
            catch (System.UnauthorizedAccessException)
            { bException = true; }
            catch (System.ArgumentException)
            { bException = true; }
            finally
            {
                //不正な取り込みフォルダ情報の場合はデフォルトパスへ戻す
                if (bException)
                {
                    // Writes the default back into the preference object, if there is one, so the
                    // next call and any UI bound to it see the fallback.
                    path = Default_path;
                    if (GD[LrdConstant.LrdGlobalConst.LRD_PREFERENCE_PAGE] != null)
                    {
                        ((LrdGlobalDataName.ImportPageDlg)GD[LrdConstant.LrdGlobalConst.LRD_PREFERENCE_PAGE]).strImportFolder = path;
                    }
                }
            }
            // When the fallback is used, the default folder is returned without being created in
            // this call.
            return path;
        }

        public static string GetDaysThumbNailPath()
        {
            // Creates the thumbnail folder but not the database file; the returned path names the
            // file inside that folder.
            string strThumbnailFolder = GetDaysFolderPath() + "\\" + DaysCore.LrdThumbnailFolderName();
            if (!Directory.Exists(strThumbnailFolder))
            {
                Directory.CreateDirectory(strThumbnailFolder);
            }

            string strThumbnailDBPath = strThumbnailFolder + "\\" + DaysCore.LrdThumbnailDBName();
            return strThumbnailDBPath;
        }

        public static string GetSnapshotPath()
        {
            string strSnapshotFolder = GetImportFolderPath();
            // Built on the resolved import folder, so an invalid preference also moves snapshots
            // under the default library.
            strSnapshotFolder += "\\Snapshot";
            if (!Directory.Exists(strSnapshotFolder))
            {
                Directory.CreateDirectory(strSnapshotFolder);
            }
            return strSnapshotFolder;
        }

        //サポートしているファイルかどうかのチェック
        public static bool IsSupportedFile(string file)
        {
            bool bMatch = false;
            FileInfo FI = new FileInfo(file);
            //Photo扱いのチェック
            foreach (string strFormat in SupportedPhotoContainer)
            {
                // For example, "IMG.JPG" has the extension ".JPG", which matches ".jpg". A name
                // without an extension gives "" and matches nothing.
                if (String.Compare(strFormat, FI.Extension, true) == 0)
                {
                    bMatch = true;
                    break;
                }
            }

            if(bMatch)
            { return bMatch; }

            //Movie扱いのチェック
            foreach (string strFormat in SupportedMovieContainer)
            {
                if (String.Compare(strFormat, FI.Extension, true) == 0)
                {
                    bMatch = true;
                    break;
                }
            }

            return bMatch;
        }

        //サポートしているファイルかどうかのチェック (Moview)
        public static bool IsSupportedMovie(string file)
        {
            bool bMatch = false;
            FileInfo FI = new FileInfo(file);

            //Movie扱いのチェック
            foreach (string strFormat in SupportedMovieContainer)
            {
                if (String.Compare(strFormat, FI.Extension, true) == 0)
                {
                    bMatch = true;
                    break;
                }
            }

            return bMatch;
        }

        //サポートしているファイルかどうかのチェック (Photo)
        public static bool IsSupportedPhoto(string file)
        {
            bool bMatch = false;
            FileInfo FI = new FileInfo(file);

            //Photo扱いのチェック
            foreach (string strFormat in SupportedPhotoContainer)
            {
                if (String.Compare(strFormat, FI.Extension, true) == 0)
                {
                    bMatch = true;
                    break;
                }
            }

            return bMatch;
        }
        //同一ファイル名対策
        public static string CheckFileName(string file)
        {
            FileInfo FI = new FileInfo(file);
            string strNew = FI.Name;
            int index = strNew.Length - FI.Extension.Length;
            // The base name without its extension, e.g. "photo" from "photo.jpg".
            string mainFileName = strNew.Remove(index);

            int i = 1;
            // Each candidate is built from the original base name, so an existing "photo.jpg"
            // leads to "photo (1).jpg", then "photo (2).jpg", and never to "photo (1) (1).jpg". A
            // path that does not exist is returned unchanged.
            while (File.Exists(file))
            {
                strNew = mainFileName + " (" + i + ")" + FI.Extension;
                file = FI.DirectoryName + "\\" + strNew;
                i++;
                // Once "(32767)" has been tried, the loop stops and returns that name whether or
                // not it exists.
                if (i > 32767)
                {
                    break;
                }
            }
            return file;
        }
        //レポジトリのハードディスク領域チェック
        public static void GetDiskUsed(out ulong TotalSize, out ulong FreeSize)
        {
            // Resolved outside the try, so exceptions from the folder lookup are not turned into
            // zeros.
            string strImportFolder = GetImportFolderPath();
            try
            {
                ulong user_free = 0;
                // In GetDiskFreeSpaceEx order, the out values are the bytes free to the caller,
                // the total bytes and the total free bytes. FreeSize is therefore the disk's free
                // space, not the caller's quota.
                Tools.NativeMethods.GetDiskFreeSpaceEx(strImportFolder, out user_free, out TotalSize, out FreeSize);
            }
            catch
            {
                TotalSize = 0;
                FreeSize = 0;
            }
        }
        public static void WirteErrorMessage(string error_str, string folder_str)
        {
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-16");
            // The name uses UTC to the second, so reports written within the same second share one
            // file. Append mode adds to it instead of overwriting.
            string name_str = DateTime.UtcNow.ToString("yyyy-MM-dd-HH-mm-ss");

            // ファイル名を作る
            string strTempName = folder_str + @"\"+ name_str + @"-ErrorReport.txt"; 
            // 書き込み用のストリームを開く
            System.IO.StreamWriter sw = new System.IO.StreamWriter(strTempName, true, enc);
            // The writer is opened before the try, so a failure to open propagates with nothing to
            // close. Once the writer is open, Close runs even if WriteLine throws.
            try
            {
                sw.WriteLine(error_str);
            }
            finally
            {
                sw.Close();
            }
        }
    }
}
