using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace 自动添加打印机
{
    /// <summary>
    /// Holds four settings read from a key=value file; any key missing from the file stays an empty
    /// string.
    /// </summary>
    class INI
    {
        private string dir = "";//驱动目录
        private string inf = "";//inf驱动文件名称
        private string printName = "";//打印机名字——自定义
        private string printModel = "";//打印机型号名称

        public INI(string name)
        {
            string[] lines = File.ReadAllLines(name, Encoding.Default);
            foreach (string line in lines)
            {
                string[] pair = line.Split(new char[] { '=' }, 2);//只在第一个'='处分开，值里可以有'='
                // Keys match only exactly and case-sensitively, with no trimming, so "dir =
                // D:\drv" sets nothing; a later line with the same key replaces an earlier one.
                if (pair[0] == "dir")
                {
                    dir = pair[1];
                }
                else if (pair[0] == "inf")
                {
                    inf = pair[1];
                }
                else if (pair[0] == "printName")
                {
                    printName = pair[1];
                }
                else if (pair[0] == "printModel")
                {
                    printModel = pair[1];
                }
            }
        }

        public string Dir 
        { 
            get 
            { 
                return dir; 
            } 
            set 
            { 
                dir = value; 
            }
        }
        public string Inf
        {
            get
            {
                return inf;
            }
            set
            {
                inf = value;
            }
        }
        public string PrintName
        {
            get
            {
                return printName;
            }
            set
            {
                printName = value;
            }
        }
        public string PrintModel
        {
            get
            {
                return printModel;
            }
            set
            {
                printModel = value;
            }
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            // The path is relative, so it is resolved against the current working directory, not
            // the program's folder.
            INI ini = new INI("config.ini");
            // The copy runs first so that the inf path given to /f below exists; Inf must be
            // relative to the copied layout, e.g. dir "D:\drv" with inf "drv\x.inf" gives
            // "C:\drv\x.inf".
            Copy(ini.Dir, @"C:\");//拷贝文件到C盘
            string command = "sc config Spooler start= auto";//设置打印服务为自启动
            CMD(command);
            command = "net start Spooler";//启动打印服务
            // The spooler is started before the install and test-page calls, which rely on it
            // running.
            CMD(command);

            //安装打印机程序  /if代表安装打印机程序选项 /b代表打印机名字 /f代表驱动文件目录 /r代表端口类型 /m代表打印机命令行打印型号
            command = string.Format("rundll32 printui.dll,PrintUIEntry /if /b \"{0}\" /f \"{1}\" /r \"lpt1:\" /m \"{2}\"", ini.PrintName, @"C:\"+ini.Inf, ini.PrintModel);
            CMD(command);
            command = string.Format("rundll32 printui.dll,PrintUIEntry /p /n \"{0}\"", ini.PrintName);//打印测试页
            CMD(command);
        }

        static void CMD(string msg)//直接运行命令，不经过cmd
        {
            // Splits at the first space: "net start Spooler" gives FileName "net" and Arguments
            // "start Spooler", so the program path itself cannot contain a space.
            int space = msg.IndexOf(' ');
            ProcessStartInfo info = new ProcessStartInfo();
            Process pro = new Process();
            info.FileName = space < 0 ? msg : msg.Substring(0, space);
            info.Arguments = space < 0 ? "" : msg.Substring(space + 1);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.CreateNoWindow = true;
            pro.StartInfo = info;
            pro.Start();
            // Output is read to the end before waiting, because a full redirected output pipe
            // would block the child and WaitForExit would never return.
            pro.StandardOutput.ReadToEnd();
            pro.WaitForExit();
            pro.Close();
        }

        /// <summary>
        /// 拷贝文件
        /// </summary>
        /// <param name="dire">原始文件地址</param>
        /// <param name="copyDire">拷贝文件地址</param>
        static void Copy(string dire, string copyDire)
        {
            // The drive or root of dir is dropped, so "drv\sub" and "D:\drv\sub" both
            // become "C:\drv\sub".
            Directory.CreateDirectory(copyDire + dire.Substring(Path.GetPathRoot(dire).Length));//若目录不存在，则创建文件夹
            // Subfolders are copied depth-first, before this folder's files, and each recursive
            // call creates its own target folder.
            string[] dirs = Directory.GetDirectories(dire);
            foreach (string dir in dirs)//遍历文件夹
            {
                Copy(dir, copyDire);//递归调用循环拷贝子文件
            }
            string[] files = Directory.GetFiles(dire);
            foreach (string file in files)//遍历文件
            {
                // Uses the same root stripping as the folder, e.g. "D:\drv\a.inf" becomes
                // "C:\drv\a.inf".
                string copyFile = copyDire + file.Substring(Path.GetPathRoot(file).Length);//粘贴路径
                if (File.Exists(copyFile))//如果文件路径存在，则直接覆盖
                    File.Delete(copyFile);//如果目标文件是被占用状态，那么该方法可能不起作用，会导致拷贝失败
                // File.Copy without the overwrite flag throws if the target exists, which is why
                // the delete above is needed.
                File.Copy(file, copyFile);//把源路径中的文件复制到目标中，并替换
            }
        }
    }
}
