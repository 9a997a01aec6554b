/*
 * Wrappers over WPF imaging, WebRequest, WebClient and ZipFile; the bool methods turn any
 * exception from the request into false. ComMethod relies on getImageSourceByPath and
 * HttpDownload, and IniReadValue here only forwards to ComMethod.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common
{
    /// <summary>
    /// 公共方法：图片、网络文件、解压、配置文件
    /// </summary>
    public static class PubMethod
    {
        public static ImageSource getImageSourceByPath(string path)
        {
            // RelativeOrAbsolute accepts the full paths ComMethod builds as well as relative ones.
            return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 判断网络文件是否存在：请求失败（包括 404）即视为不存在
        /// </summary>
        public static bool HttpFileExist(string http_file_url)
        {
            WebResponse response = null;
            try
            {
                // GetResponse throws for 404 and other error statuses, so those read as missing;
                // finally closes any response.
                response = WebRequest.Create(http_file_url).GetResponse();
                return response != null;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// 下载文件，失败时删除未下载完的文件
        /// </summary>
        public static bool HttpDownload(string url, string path)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // Blocks until done; a file already at path is overwritten.
                    wc.DownloadFile(url, path);
                }
                return true;
            }
            catch (Exception)
            {
                // Removes a partial file so a later File.Exists check, as in saveImgToLocal, does
                // not take it for a finished download.
                if (File.Exists(path))
                    File.Delete(path);
                return false;
            }
        }

        /// <summary>
        /// 解压到文件夹，覆盖已有文件
        /// </summary>
        public static void UnZip(string zipPath, string folder)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string dest = Path.Combine(folder, entry.FullName);
                    // An empty Name marks a folder entry, so only the folder is created.
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(dest);
                        continue;
                    }
                    // Parent folders first, since ExtractToFile needs them; true overwrites files
                    // left by an earlier extract.
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    entry.ExtractToFile(dest, true);
                }
            }
        }

        public static string IniReadValue(string section, string key, string path)
        {
            return ComMethod.IniReadValue(section, key, path);
        }
    }
}
