using System;
using System.Diagnostics;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
    /// <summary>
    /// 通用辅助方法：外部命令、状态栏、输出窗口、字体和地图定位。
    /// </summary>
    public static class Helper
    {
        private static readonly PrivateFontCollection gisFonts = new PrivateFontCollection();

        /// <summary>
        /// 通过cmd.exe /c 在workDir中运行批处理文件或命令行，等待结束。
        /// 标准输出和错误输出放入output，返回退出码。workDir为空时使用当前目录。
        /// </summary>
        public static int RunCommand(string cmd, out string output, string workDir)
        {
            // Mono splits the arguments with shell rules, which drop backslashes: give it '/' paths.
            if (Path.DirectorySeparatorChar == '/')
            {
                cmd = cmd.Replace('\\', '/');
                workDir = workDir.Replace('\\', '/');
            }
            // An existing .bat path is quoted as one argument; a command line is passed as it is.
            string args = File.Exists(cmd) ? "/c \"" + cmd + "\"" : "/c " + cmd;
            ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", args);
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            if (!string.IsNullOrEmpty(workDir))
                psi.WorkingDirectory = workDir;

            using (Process p = Process.Start(psi))
            {
                Task<string> error = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd() + error.Result;
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>
        /// 状态栏进度条走一遍后归零。
        /// </summary>
        public static void FlashProgressBar()
        {
            ToolStripProgressBar bar = StatusBarService.ProgressBar;
            for (int i = 0; i <= 10; i++)
            {
                bar.Value = bar.Minimum + (bar.Maximum - bar.Minimum) * i / 10;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            bar.Value = bar.Minimum;
        }

        /// <summary>
        /// 清空输出窗口。
        /// </summary>
        public static void ClearOutput()
        {
            CompilerMessageView.Clear();
        }

        /// <summary>
        /// 为本进程加载 程序目录\..\fonts\字体名.ttf，文件不存在时不做任何事。
        /// </summary>
        public static void InstallGisFont(string fontName)
        {
            // Built with the platform separator: the path goes to GDI+ as it is.
            string fontFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..", "fonts", fontName + ".ttf");
            if (File.Exists(fontFile))
                gisFonts.AddFontFile(fontFile);
        }

        public static void GdalConfiguration()
        {
            // GDAL is not used by this program, so there is nothing to configure.
        }

        /// <summary>
        /// 打开控件的双缓冲（DoubleBuffered是受保护属性）。
        /// </summary>
        public static void SetDoubleBuffered(Control control)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(control, true, null);
        }

        /// <summary>
        /// 以x,y为中心移动地图，保持当前的显示比例。
        /// </summary>
        public static void FlyToCoordinate(Map map, double x, double y)
        {
            Extent extent = map.ViewExtents;
            double halfWidth = extent.Width / 2;
            double halfHeight = extent.Height / 2;
            map.ViewExtents = new Extent(x - halfWidth, y - halfHeight, x + halfWidth, y + halfHeight);
        }
    }
}
