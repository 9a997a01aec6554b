/*
 * Tests Common's file helpers, INI storage, Base64, file encryption and unzip, and the installer
 * component without a server. Each test works in its own temporary folder, which the constructor
 * creates and Dispose deletes, since xUnit makes a new instance for each test. The installer test
 * runs under mono. It writes a shell script under the batch file's name and records its folder
 * under HKEY_CLASSES_ROOT\StudyObnoVel. It then runs installutil to install and uninstall, and
 * checks for a marker the script creates.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using Common;
using Microsoft.Win32;
using Xunit;

namespace StudyObnoVel.Tests
{
    /// <summary>
    /// Common's file work and the installer component: no server needed.
    /// </summary>
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps separate runs from sharing a folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sov-" + Guid.NewGuid().ToString("N"));

        public CommonTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void RememberedAccountsKeepChineseNamesAndEncodedPasswords()
        {
            string ini = Path.Combine(dir, "pswd.ini");
            // Reading from a file that does not exist yet gives an empty string.
            Assert.Equal(string.Empty, ComMethod.IniReadValue("info", "name1", ini));
            ComMethod.IniWriteValue("config", "rember", "true", ini);
            ComMethod.IniWriteValue("info", "name1", "张老师", ini);
            ComMethod.IniWriteValue("info", "psw1", ComMethod.EncodeBase64("密码abc"), ini);
            ComMethod.IniWriteValue("info", "name2", "李老师", ini);
            // a second log-in of the same account only replaces its password
            ComMethod.IniWriteValue("info", "psw1", ComMethod.EncodeBase64("新密码"), ini);
            ComMethod.IniWriteValue("config", "rember", "false", ini);

            Assert.Equal("张老师", ComMethod.IniReadValue("info", "name1", ini));
            // PubMethod reads the same INI file as ComMethod.
            Assert.Equal("李老师", PubMethod.IniReadValue("info", "name2", ini));
            Assert.Equal("新密码", ComMethod.DecodeBase64(ComMethod.IniReadValue("info", "psw1", ini)));
            Assert.Equal("false", ComMethod.IniReadValue("config", "rember", ini));
            // name1 exists only in [info], so reading it from [config] gives empty, which shows
            // that sections are kept apart.
            Assert.Equal(string.Empty, ComMethod.IniReadValue("config", "name1", ini));
            // Two section headers plus rember, name1, psw1 and name2 make 6 lines, so rewritten
            // keys were replaced in place, not appended.
            Assert.Equal(6, File.ReadAllLines(ini).Length);
        }

        [Fact]
        public void CoursewareDecryptsToTheBytesThatWereEncrypted()
        {
            // 5000 three-byte UTF-8 characters plus "end" give 15003 bytes of non-ASCII input.
            byte[] plain = Encoding.UTF8.GetBytes(new string('课', 5000) + "end");
            string src = Path.Combine(dir, "a.ppt"), enc = Path.Combine(dir, "a.enc"), dec = Path.Combine(dir, "b.ppt");
            File.WriteAllBytes(src, plain);
            ComMethod.EncryptFile(src, enc);
            // Checks that the encrypted file differs from the plain text.
            Assert.NotEqual(plain, File.ReadAllBytes(enc));
            ComMethod.DescFile(enc, dec);
            Assert.Equal(plain, File.ReadAllBytes(dec));
        }

        [Fact]
        public void UnZipExtractsFoldersAndOverwrites()
        {
            string zip = Path.Combine(dir, "les.zip"), res = Path.Combine(dir, "res");
            using (ZipArchive za = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(za.CreateEntry("main.swf").Open())) w.Write("swf");
                using (StreamWriter w = new StreamWriter(za.CreateEntry("img/a.txt").Open())) w.Write("a");
            }
            Directory.CreateDirectory(res);
            // The old file is longer than the new entry, so reading back exactly "swf" shows it
            // was overwritten, not left with an old tail.
            File.WriteAllText(Path.Combine(res, "main.swf"), "an older and longer file");
            PubMethod.UnZip(zip, res);
            Assert.Equal("swf", File.ReadAllText(Path.Combine(res, "main.swf")));
            // The entry path img/a.txt needs the img subfolder created.
            Assert.Equal("a", File.ReadAllText(Path.Combine(res, "img", "a.txt")));
        }

        [Fact]
        public void InstallerStartsTheRegistrationBatchAndUninstallDeletesTheFolder()
        {
            // Ends with a separator because the batch path below is made by string concatenation,
            // and the same string goes into the registry.
            string folder = Path.Combine(dir, "课程") + Path.DirectorySeparatorChar;
            string marker = Path.Combine(dir, "registered");
            Directory.CreateDirectory(folder);
            // A shell script under the batch name, made executable so it runs on Unix; it creates
            // the marker file.
            File.WriteAllText(folder + "控件注册.bat", "#!/bin/sh\ntouch '" + marker + "'\n");
            Run("chmod", "+x 控件注册.bat", folder);
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("StudyObnoVel"))
            {
                key.SetValue("Path", folder);
                // Flush writes the value out before installutil, a separate process, runs.
                key.Flush();
            }
            // installutil takes an argument that starts with '/' for an option: pass the name alone
            string dll = typeof(InstallComponent.MyInstaller).Assembly.Location;
            string name = Path.GetFileName(dll), bin = Path.GetDirectoryName(dll);
            try
            {
                Run("mono", "/usr/lib/mono/4.5/installutil.exe " + name, bin);
                // Waits up to 50 × 100 ms, 5 seconds, for the script to create the marker.
                for (int i = 0; i < 50 && !File.Exists(marker); i++)
                    Thread.Sleep(100);
                Assert.True(File.Exists(marker));
                Run("mono", "/usr/lib/mono/4.5/installutil.exe /u " + name, bin);
                Assert.False(Directory.Exists(folder));
            }
            finally
            {
                // Removes the key even when an assertion fails; false means a missing key raises
                // no error.
                Registry.ClassesRoot.DeleteSubKeyTree("StudyObnoVel", false);
            }
        }

        private static void Run(string file, string args, string workdir)
        {
            // Starts the program directly in the given folder and asserts that it exits within 60
            // seconds.
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, WorkingDirectory = workdir };
            using (Process p = Process.Start(psi))
                Assert.True(p.WaitForExit(60000));
        }
    }
}
