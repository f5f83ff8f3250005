using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BurnIn.Tests
{
    /// <summary>
    /// A fresh temporary folder made current for one test, as a station's run folder: the build's
    /// RESOURCE stand-ins, verinfo.xml, and a simulated camera in `device` that UVC_DEVICE_DIR
    /// names.
    /// </summary>
    public abstract class RunFolder : IDisposable
    {
        protected const string Ej511Tool = "SourceFolder=\"RESOURCE/01\" BurnExe=\"P2pdRomProgram\" SerialExe=\"P2pdRomMisc\" SerialConfig=\"Device.cfg\"";
        protected static readonly string BuildFolder = AppDomain.CurrentDomain.BaseDirectory;
        readonly string strPreviousFolder = Directory.GetCurrentDirectory();
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "BurnIn.Tests." + Guid.NewGuid().ToString("N"));
        protected readonly string Camera;
        protected string TestInfo = "";

        protected RunFolder()
        {
            Camera = Path.Combine(Folder, "device");
            Directory.CreateDirectory(Camera);
            Directory.SetCurrentDirectory(Folder);
            string strResource = Path.Combine(BuildFolder, "RESOURCE");
            foreach (string strFile in Directory.GetFiles(strResource, "*", SearchOption.AllDirectories))
            {
                string strCopy = Path.Combine(Folder, "RESOURCE", strFile.Substring(strResource.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
                File.Copy(strFile, strCopy);
            }
            CameraFile("name", @"\\?\usb#vid_07ca&pid_0570&mi_00#6&2b1f3c&0&0000#{e5323777-f976-4f5b-9b55-b94699c46e44}\global");
            CameraFile("unit_0A", "01 00 00 17");
            CameraFile("unit_0B", "01 00 00 00");
            Environment.SetEnvironmentVariable("UVC_DEVICE_DIR", Camera);
        }

        protected void CameraFile(string strName, string strContent)
        {
            File.WriteAllText(Path.Combine(Camera, strName), strContent + "\n");
        }

        protected string ReadCameraFile(string strName)
        {
            return File.ReadAllText(Path.Combine(Camera, strName)).Trim();
        }

        /// <summary>Writes a file under RESOURCE, as a run bit-kept script when it starts with #!.</summary>
        protected void ResourceFile(string strPath, string strContent)
        {
            string strFullPath = Path.Combine(Folder, "RESOURCE", strPath);
            File.WriteAllText(strFullPath, strContent);
            if (strContent.StartsWith("#!"))
                System.Diagnostics.Process.Start("chmod", "+x \"" + strFullPath + "\"").WaitForExit();
        }

        /// <summary>A BurnTool entry for a plug-in DLL of the build folder, with the given attributes.</summary>
        protected static string Tool(string strDllName, string strAttributes)
        {
            return "<BurnTool Name=\"" + Path.Combine(BuildFolder, strDllName) + "\" " + strAttributes + " />";
        }

        protected void WriteConfig(string strDevice, params string[] arrEntries)
        {
            File.WriteAllText(Path.Combine(Folder, "verinfo.xml"),
                "<FWUPdate><BurnInConfig version=\"2.0.1\" device=\"" + strDevice + "\">" + string.Join("", arrEntries) + "</BurnInConfig>" + TestInfo + "</FWUPdate>");
        }

        /// <summary>Init and BurnInStart as a station's window calls them; false when Init fails.</summary>
        protected bool Run()
        {
            var oControll = new BurnInControll.BurnInControll();
            oControll.CallBackProgressbarPersent = nPersent => { };
            return oControll.Init() && oControll.BurnInStart();
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("UVC_DEVICE_DIR", null);
            Directory.SetCurrentDirectory(strPreviousFolder);
            Directory.Delete(Folder, true);
        }
    }
}
