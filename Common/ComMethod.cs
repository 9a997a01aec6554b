/*
 * Static helpers rooted at basePath, which is fixed from the working directory when the class is
 * first used: simple ini reading and writing, Base64, AES encryption of courseware with one fixed
 * key and IV, a local cover cache, and per-module layout. Cover caching goes through
 * getBookImgPath and PubMethod.HttpDownload, and the layout methods only pass a design size to
 * Position.Zoom.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// 公共方法：路径、配置文件、编码、课件加解密、封面缓存、主窗口各模块的布局
    /// </summary>
    public static class ComMethod
    {
        /// <summary>
        /// 程序工作目录（带末尾分隔符）
        /// </summary>
        public static string basePath = Environment.CurrentDirectory + Path.DirectorySeparatorChar;

        /// <summary>
        /// 课件加密的密钥（服务器上的课件以此加密保存）
        /// </summary>
        private static readonly byte[] fileKey = Encoding.ASCII.GetBytes("StudyObnoVel.Key");
        /// <summary>
        /// Encrypting and decrypting must use the same key and IV; this string is 16 ASCII bytes,
        /// the AES block size.
        /// </summary>
        private static readonly byte[] fileIV = Encoding.ASCII.GetBytes("StudyObnoVel.IV.");

        /// <summary>
        /// Prefixes basePath, so path is relative to the working directory.
        /// </summary>
        public static ImageSource getImageSourceByString(string path)
        {
            return PubMethod.getImageSourceByPath(basePath + path);
        }

        #region 配置文件
        /// <summary>
        /// 读取 ini 文件中 [section] 下 key 的值，没有时返回空字符串
        /// </summary>
        public static string IniReadValue(string section, string key, string path)
        {
            // A missing file, section or key all read as an empty string.
            if (!File.Exists(path))
                return string.Empty;
            string current = null;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (current == section)
                {
                    // eq > 0 skips lines without '=' or starting with it; the first matching key
                    // wins, so "7 = 3" under [version] reads as "3".
                    int eq = line.IndexOf('=');
                    if (eq > 0 && line.Substring(0, eq).Trim() == key)
                        return line.Substring(eq + 1).Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 写入 ini 文件中 [section] 下 key 的值，没有该节或该键时添加
        /// </summary>
        public static void IniWriteValue(string section, string key, string value, string path)
        {
            // A missing file starts empty and is created on write, but its folder must already
            // exist.
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            string current = null;
            // Ends just after the section header or its last non-empty line, so a new key lands
            // before trailing blank lines.
            int insertAt = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    if (current == section)
                        insertAt = i + 1;
                }
                else if (current == section)
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && line.Substring(0, eq).Trim() == key)
                    {
                        // An existing key is rewritten in place as key=value, dropping its old
                        // spacing, and the file is saved at once.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(path, lines, Encoding.UTF8);
                        return;
                    }
                    if (line.Length > 0)
                        insertAt = i + 1;
                }
            }
            // Unknown section: a header is appended and the key follows it.
            if (insertAt < 0)
            {
                lines.Add("[" + section + "]");
                insertAt = lines.Count;
            }
            // Example: lines [version], 7=2, blank, [other]; writing 8=3 gives insertAt 2 and the
            // file [version], 7=2, 8=3, blank, [other].
            lines.Insert(insertAt, key + "=" + value);
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }
        #endregion

        #region 编码、加解密
        public static string EncodeBase64(string source)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(source));
        }

        public static string DecodeBase64(string result)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(result));
        }

        /// <summary>
        /// 加密课件文件
        /// </summary>
        public static void EncryptFile(string inFile, string outFile)
        {
            CryptFile(inFile, outFile, true);
        }

        /// <summary>
        /// 解密课件文件
        /// </summary>
        public static void DescFile(string inFile, string outFile)
        {
            CryptFile(inFile, outFile, false);
        }

        private static void CryptFile(string inFile, string outFile, bool encrypt)
        {
            // Usings dispose in reverse, so the CryptoStream writes its final padded block to fout
            // before fout closes; FileMode.Create overwrites an existing outFile. The default mode
            // and padding are used on both sides, so they match.
            using (Aes aes = Aes.Create())
            using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor(fileKey, fileIV) : aes.CreateDecryptor(fileKey, fileIV))
            using (FileStream fin = File.OpenRead(inFile))
            using (FileStream fout = new FileStream(outFile, FileMode.Create))
            using (CryptoStream cs = new CryptoStream(fout, transform, CryptoStreamMode.Write))
            {
                fin.CopyTo(cs);
            }
        }
        #endregion

        #region 教材封面
        /// <summary>
        /// 教材封面的本地缓存路径
        /// </summary>
        public static string getBookImgPath(teachbookall book)
        {
            // ID "15" with Lib_Img "covers/a.png" gives basePath\bookimg\15.png, so the name
            // depends on the ID and extension only.
            return Path.Combine(basePath, "bookimg", book.ID + Path.GetExtension(book.Lib_Img));
        }

        /// <summary>
        /// 把一页教材的封面下载到本地，已有的不再下载
        /// </summary>
        public static void saveImgToLocal(string ossUrl, List<teachbookall> books)
        {
            Directory.CreateDirectory(Path.Combine(basePath, "bookimg"));
            foreach (teachbookall book in books)
            {
                string path = getBookImgPath(book);
                // A cached cover is never fetched again; the URL is a plain concatenation of
                // ossUrl and Lib_Img.
                if (!File.Exists(path))
                    PubMethod.HttpDownload(ossUrl + book.Lib_Img, path);
            }
        }
        #endregion

        #region 主窗口各模块的位置和大小
        /// <summary>
        /// 课程（教材）模块
        /// </summary>
        public static void StudentStudyBookTab(double w, double h, double px, double py, UserControl uc)
        {
            // Sizes are on a 1920x1080 design; px and py share out the leftover space, so 64 and
            // 128 center the module.
            Position.Zoom(1700, 800, w, h, px, py, uc);
        }

        /// <summary>
        /// 教学资源模块
        /// </summary>
        public static void StudentStudyData(double w, double h, double px, double py, UserControl uc)
        {
            Position.Zoom(1120, 700, w, h, px, py, uc);
        }

        /// <summary>
        /// 消息模块
        /// </summary>
        public static void StudentStudyMessage(double w, double h, double px, double py, UserControl uc)
        {
            Position.Zoom(1700, 800, w, h, px, py, uc);
        }

        /// <summary>
        /// 二维码模块
        /// </summary>
        public static void StudentStudyErWeiMa(double w, double h, double px, double py, UserControl uc)
        {
            Position.Zoom(400, 450, w, h, px, py, uc);
        }
        #endregion
    }
}
