using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BurnIn.Tests
{
    /// <summary>
    /// A fresh temporary folder made current for one test, as a station's run folder: the
    /// plug-ins read verinfo.xml and RESOURCE from the current folder.
    /// </summary>
    public abstract class RunFolder : IDisposable
    {
        protected static readonly string BuildFolder = AppDomain.CurrentDomain.BaseDirectory;
        readonly string strPreviousFolder = Directory.GetCurrentDirectory();
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "BurnIn.Tests." + Guid.NewGuid().ToString("N"));

        protected RunFolder()
        {
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
        }

        /// <summary>A BurnTool entry for a plug-in DLL of the build folder, with the given attributes.</summary>
        protected static string Tool(string strDllName, string strAttributes)
        {
            return "<BurnTool Name=\"" + Path.Combine(BuildFolder, strDllName) + "\" " + strAttributes + " />";
        }

        protected void WriteConfig(string strDevice, params string[] arrEntries)
        {
            File.WriteAllText(Path.Combine(Folder, "verinfo.xml"),
                "<FWUPdate><BurnInConfig version=\"2.0.1\" device=\"" + strDevice + "\">" + string.Join("", arrEntries) + "</BurnInConfig></FWUPdate>");
        }

        public virtual void Dispose()
        {
            Directory.SetCurrentDirectory(strPreviousFolder);
            Directory.Delete(Folder, true);
        }
    }
}
