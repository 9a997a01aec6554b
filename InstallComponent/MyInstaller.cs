/*
 * Runs custom steps around an install by the standard installer tooling, which finds this class
 * through RunInstaller(true). After install it reads the "Path" value under the StudyObnoVel key
 * in HKEY_CLASSES_ROOT and starts a batch file in that folder; after uninstall it deletes that
 * folder recursively. If the key is missing, both handlers do nothing.
 */
using System.IO;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using Microsoft.Win32;

namespace InstallComponent
{
    [RunInstaller( true )]
    public partial class MyInstaller : Installer
    {
        public MyInstaller( ) {
            InitializeComponent( );
            AfterInstall += new InstallEventHandler( after );
            AfterUninstall += new InstallEventHandler( afterun );
        }

        protected void after( object sender, InstallEventArgs e ) {
            //--注册路径查找
            using( RegistryKey reg = Registry.ClassesRoot.OpenSubKey( "StudyObnoVel", true ) )
            if( reg != null )           //--打开控件注册的bat文件
            {
                // The batch file name is appended with no separator, so the stored path must
                // already end with one.
                string path = reg.GetValue( "Path" ).ToString( ) ;
                path += "控件注册.bat";
                // Starts the batch file and returns without waiting for it to finish.
                Process.Start( path );
            }
        }

        protected void afterun( object sender, InstallEventArgs e ) {
            //--注册路径查找
            using( RegistryKey reg = Registry.ClassesRoot.OpenSubKey( "StudyObnoVel", true ) )
            if( reg != null )           //--删除整个课程目录
            {
                string path = reg.GetValue( "Path" ).ToString( ); 
                DeleteFolder( path );
            }
        }

        //----删除文件夹及其内容
        protected void DeleteFolder( string dir ) {
            if( Directory.Exists( dir ) )  //如果存在这个文件夹删除之 
            {
                // Returns both files and subdirectories; anything that is not an existing file is
                // treated as a subdirectory.
                string[] files = Directory.GetFileSystemEntries( dir );
                foreach( string file in files ) {
                    if( File.Exists( file ) ) //如果有子文件删除文件               
                    {
                        try {
                           // A failed delete is ignored so the remaining entries are still
                           // processed.
                           File.Delete( file );
                        }
                        catch {
                        }
                    }
                    else                      //循环递归删除子文件夹
                    {
                        DeleteFolder( file );
                    }
                }
                try {
                    // The recursive flag removes anything left behind by the ignored failures; an
                    // error here is ignored too.
                    Directory.Delete( dir, true );  //删除已空文件夹                
                }
                catch {
                }
            }
        }
    }
}
