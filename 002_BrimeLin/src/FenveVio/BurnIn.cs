/*
 * Flashes firmware to a NUC100 by running an external burn tool and watching its console output,
 * and reads the firmware version the same way. Init must run first: it copies the tool's source
 * folder into a BurnInTool folder under the common application-data directory. StartBurn then runs
 * the executable found there with an ISP3 command, turns "##" lines into a progress percentage,
 * and sets a UVC extension-unit value through UVCExtensionMethod during and after the burn.
 * verinfo.xml in the working directory decides logging (TestInfo) and whether the post-burn reset
 * is skipped (BurnInConfig device). Helpers end stale tool processes before copying or launching,
 * and StartBurn deletes the copied folder when it finishes.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BrimeLin;
using System.Xml;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PriveZo.UVCExtension;

namespace FenveVio
{
    public class BurnIn : IBurnMethod
    {
        /// <summary>
        /// Burn progress from 0 to 100, set by StartBurn from the tool's output; Init, StartBurn
        /// and GetVersion reset it to 0.
        /// </summary>
        public double nProcessPersent { get { return m_nProcessPersent; } }
        private double m_nProcessPersent = 0.0;
        /// <summary>
        /// Private copy of the settings given to Init; its strBurnBin and strBurnExe are the name
        /// fragments used to pick the bin and executable files.
        /// </summary>
        BurnToolInfo m_DLLInfo = new BurnToolInfo();
        /// <summary>
        /// Logging settings from verinfo.xml; LogFile writes only while its bExist is true.
        /// </summary>
        BurnTestInfo m_BurnTestInfo = new BurnTestInfo();
        /// <summary>
        /// Working folder that Init fills with a copy of strBinSource, StartBurn runs the tool
        /// from, and DeleteTempFile removes; the path is rebuilt on each read.
        /// </summary>
        private string strTempFolderPath { get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\BurnInTool"; } }

        public int StartBurn() {
            // Reloads the logging settings so that a verinfo.xml edited since Init applies to this
            // run's log.
            m_BurnTestInfo = GetFWBurnTestInfo();

            BurnInState FinalResult = BurnInState.FAIL;

            Process oProceedProcess = null;

            // True only when verinfo.xml names device GC570; it then skips the post-burn
            // SetUVCExtension(false) call.
            bool bIsUserHid = false;

            XmlReaderSettings ConfigureReaderSetting = new XmlReaderSettings();
            ConfigureReaderSetting.IgnoreComments = true;
            ConfigureReaderSetting.IgnoreProcessingInstructions = true;
            ConfigureReaderSetting.IgnoreWhitespace = true;
            XmlDocument XmlDoc = new XmlDocument();
            // Relative path, so verinfo.xml is looked up in the current directory; without it
            // StartBurn returns -1 before anything is run.
            string XMLFile = ".\\verinfo.xml";
            if (!File.Exists(XMLFile))
            {
                LogFile("[StartBurn][ERROR] Can't find verinfo.xml file!====", true);
                return -1;
            }
            // A missing FWUPdate, BurnInConfig or device node throws a NullReferenceException that
            // the empty catch swallows, leaving bIsUserHid false.
            using (XmlReader reader = XmlReader.Create(XMLFile, ConfigureReaderSetting))
            {
                try
                {
                    reader.MoveToContent();
                    XmlDoc.Load(reader);
                    XmlNode BaseNode = XmlDoc.SelectSingleNode("FWUPdate");
                    XmlNode BurnInConfig = BaseNode.SelectSingleNode("BurnInConfig");
                    XmlAttribute deviceAtt = BurnInConfig.Attributes["device"];
                    String strDevice = deviceAtt.Value;
                    if (strDevice == "GC570")
                        bIsUserHid = true;
                }
                catch {
                }
            }
            try
            {
                m_nProcessPersent = 0d;

                // The folder exists only if Init's copy succeeded, so StartBurn needs a prior
                // successful Init.
                if(!Directory.Exists(strTempFolderPath))
                {
                    FinalResult = BurnInState.FAIL;
                    throw new System.Exception("Wrong directory input.");
                }

                // Case-insensitive substring match on full file paths; when several files match,
                // First takes the first one Directory.GetFiles returned.
                var oBinFiles = from x in Directory.GetFiles(strTempFolderPath) where x.ToLower().Contains(m_DLLInfo.strBurnBin.ToLower()) select x;
                if (oBinFiles.Count() <= 0) throw new System.Exception("Error: Bin count == 0");

                var oExecuteProgramFiles = from x in Directory.GetFiles(strTempFolderPath) where x.ToLower().Contains(m_DLLInfo.strBurnExe.ToLower()) select x;
                if (oExecuteProgramFiles.Count() <= 0) throw new System.Exception("Error: Exe count == 0");

                FileInfo oExecuteProgram = GetFileInfo(oExecuteProgramFiles.First());
                FileInfo oFileInfo = GetFileInfo(oBinFiles.First());

                if (oExecuteProgram == null) throw new Exception("Error: oExecuteProgram == null");

                // KillProcess strips the extension, so for "tool.exe" it ends every process named
                // "tool" except this one before the new launch.
                KillProcess(oExecuteProgram.Name);

                // Arguments are ISP3 followed by the bin's full path in quotes, so a path with
                // spaces stays one argument; output is redirected for the loop below.
                oProceedProcess = CreateProcess(oExecuteProgram, "ISP3 \"" + oFileInfo.FullName + "\" ");

                if(oProceedProcess == null) throw new Exception("Null process.");
                LogFile("Start to burn NUC100. =========================================", true);

                // Reads until the tool closes standard output; each non-blank line is lowercased,
                // logged and handled by the first matching test below, so a line holding both
                // "success" and "fail" counts as success.
                while (!oProceedProcess.StandardOutput.EndOfStream)
                {
                    // Clamps progress to 100 before each read in case the tool printed a larger
                    // value.
                    if (m_nProcessPersent >= 100d) m_nProcessPersent = 100d;

                    string strPersentLine = oProceedProcess.StandardOutput.ReadLine();
                    if(!string.IsNullOrWhiteSpace(strPersentLine))
                    {
                        strPersentLine = strPersentLine.ToLower();
                        DEBUGVIEW.DebugView(strPersentLine);
                        LogFile(strPersentLine, true);
                        if (strPersentLine.Contains("success") || strPersentLine.Contains("succeed"))
                        {
                            // Success pins progress at 100, but the loop keeps reading until the
                            // output ends.
                            m_nProcessPersent = 100d;
                            FinalResult = BurnInState.SUCCESS;
                            Thread.Sleep(1000);
                        }
                        else if (strPersentLine.Contains("fail") || strPersentLine.Contains("faield")) throw new Exception("NUC100 burn failed.");
                        else if (strPersentLine.Contains("##"))
                        {
                            // Drops the first two characters, assuming the line starts with "##":
                            // "##45" gives "45" and progress 45; text that does not parse is
                            // logged and skipped, and continue also skips the 20 ms pause.
                            string strCurrentPersent = strPersentLine.Substring(2);
                            int nValue = 0;
                            if(!int.TryParse(strCurrentPersent, out nValue))
                            {
                                LogFile("Parse Error" + strCurrentPersent, true);
                                continue;
                            }
                            m_nProcessPersent = nValue;
                            LogFile("Current=>" + m_nProcessPersent + "%", true);
                        }
                        else if (strPersentLine.Contains("cannot find device")) throw new Exception("NUC100 burn failed, because there is no device.");
                        else if (strPersentLine.Contains("0.0.2"))
                        {
                            // A line containing "0.0.2" sets the before-burn value through
                            // SetUVCExtension(true); its result is not checked.
                            SetUVCExtension(true);
                            LogFile("Enable LED", true);
                        }
                        Thread.Sleep(20);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any thrown error, including those raised in the loop for failure text or a
                // missing device, ends reading and marks the result FAIL; the steps below still
                // run.
                DEBUGVIEW.DebugView(ex.Message);
                LogFile(ex.Message, true);
                FinalResult = BurnInState.FAIL;
            }

            // A failed reset returns -1 at once, so the folder deletion, result log and process
            // release below are skipped in that case.
            if (!bIsUserHid)
            {
                if (!SetUVCExtension(false))
                    return -1;
            }

            // Removes the working copy, first ending processes named after files whose paths
            // contain "exe".
            DeleteTempFile();

            // Waits at most 5 s for the process to exit before its exit code is read; one still
            // running logs no exit code and is then killed.
            LogFile("Finished. Result:" + ((FinalResult == BurnInState.SUCCESS) ? "Success" : "Fail") + "=================================" + "Exit Code:" + (oProceedProcess != null && oProceedProcess.WaitForExit(5000) ? oProceedProcess.ExitCode.ToString() : ""), true);
            // Kills the process only if the WaitForExit above timed out or was never reached;
            // Dispose releases it either way.
            if (oProceedProcess != null)
            {
                if (!oProceedProcess.HasExited)
                    oProceedProcess.Kill();
                oProceedProcess.Dispose();
            }

            // The result is returned as the integer value of its BurnInState member.
            return (int)FinalResult;
        }

        /// <summary>
        /// Returns false when every attempt fails or an exception is thrown.
        /// </summary>
        private bool SetUVCExtension(bool bBeforeBurn = true)
        {
            try
            {
                // nRetryTimes is incremented before the check against 5, so at most six attempts
                // run: after the sixth, 6 <= 5 is false.
                int nRetryTimes = 0;
                bool bResult = false;
                do
                {
                    nRetryTimes++;
                    // A new instance per attempt gives a fresh native handle and an empty device
                    // list; Init only appends names, so reusing one would list each device twice.
                    UVCExtensionMethod FW_ledControl = new UVCExtensionMethod();
                    if(FW_ledControl.Init())
                        bResult = FW_ledControl.SetLedControll2Nuc100(bBeforeBurn);
                    // Half-second pause after every attempt, successful or not, before retrying or
                    // leaving.
                    Thread.Sleep(500);
                } while (!bResult && nRetryTimes <= 5);

                if (!bResult)
                {
                    DEBUGVIEW.DebugView("One of devices fail at UVCExtension Setting.");
                    return false;
                }
                // Extra pause after a successful write before the caller goes on.
                Thread.Sleep(500);
            }
            catch (Exception) { return false; }
            return true;
        }

        public int BurnFailCover()
        {
            return -1;
        }

        public int BurnSerialNumberFailCover()
        {
            return -1;
        }

        public int BurnSerialNumber()
        {
            return -1;
        }

        /// <summary>
        /// Copies the settings, prepares the working folder and creates an empty log file when
        /// logging is configured; returns 1, or -1 when the folder could not be cleared or filled.
        /// </summary>
        public int Init(BurnToolInfo oInfo)
        {
            m_nProcessPersent = 0;

            // Only these eleven fields are copied into m_DLLInfo; any other BurnToolInfo member
            // keeps its default here.
            m_DLLInfo.bIsNeedBurn = oInfo.bIsNeedBurn;
            m_DLLInfo.bIsSerialBurn = oInfo.bIsSerialBurn;
            m_DLLInfo.bIsVersionTool = oInfo.bIsVersionTool;
            m_DLLInfo.nDurationSec = oInfo.nDurationSec;
            m_DLLInfo.strBinSource = oInfo.strBinSource;
            m_DLLInfo.strBurnBin = oInfo.strBurnBin;
            m_DLLInfo.strBurnExe = oInfo.strBurnExe;
            m_DLLInfo.strDllName = oInfo.strDllName;
            m_DLLInfo.strSerialConfig = oInfo.strSerialConfig;
            m_DLLInfo.strSerialExe = oInfo.strSerialExe;
            m_DLLInfo.strSerialNumber = oInfo.strSerialNumber;

            // An empty source means the tool and bin files are taken from the current directory.
            if (string.IsNullOrEmpty(m_DLLInfo.strBinSource))
                m_DLLInfo.strBinSource = Directory.GetCurrentDirectory();

            // Clears the BurnInTool folder and copies the source tree into it.
            if (!CreateAndMove())
                return -1;

            m_BurnTestInfo = GetFWBurnTestInfo();
            if (m_BurnTestInfo.bExist)
            {
                // The log name is "Test_" + the TestInfo Name + "_NUC100.txt" in the current
                // directory; a missing Name gives Test__NUC100.txt.
                if (!File.Exists("Test_" + m_BurnTestInfo.strDllName + "_NUC100.txt"))
                {
                    using (StreamWriter oCreateLogFile = new StreamWriter("Test_" + m_BurnTestInfo.strDllName + "_NUC100.txt"))
                    {

                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// Runs the tool with "ver" straight from strBinSource rather than the working copy, and
        /// returns the digits from its "current version:" line, or "" when no device is attached,
        /// the tool fails or no such line appears.
        /// </summary>
        public string GetVersion()
        {
            Process oProceedProcess = null;
            string strVersion = "";
            UVCExtensionMethod FW_ledControl = new UVCExtensionMethod();
            // Checks the device count before starting the tool; a count of zero returns "" without
            // running anything.
            if(!FW_ledControl.bIsAnyDeviceExist())
                return strVersion;

            try
            {
                m_nProcessPersent = 0;
                // A source that is not an existing folder is treated as relative to the current
                // directory, and the joined path is stored back in m_DLLInfo.
                if (!Directory.Exists(m_DLLInfo.strBinSource))
                    m_DLLInfo.strBinSource = Directory.GetCurrentDirectory() + @"\" + m_DLLInfo.strBinSource;
                var oExecuteProgramFiles = from x in Directory.GetFiles(m_DLLInfo.strBinSource) where x.ToLower().Contains(m_DLLInfo.strBurnExe.ToLower()) select x;
                if (oExecuteProgramFiles.Count() <= 0) throw new System.Exception("Error: Exe count == 0");

                FileInfo oExecuteProgram = GetFileInfo(oExecuteProgramFiles.First());
                KillProcess(oExecuteProgram.Name);

                oProceedProcess = CreateProcess(oExecuteProgram, "ver");
                
                while (!oProceedProcess.StandardOutput.EndOfStream)
                {
                    string strPersentLine = oProceedProcess.StandardOutput.ReadLine();
                    if (!string.IsNullOrWhiteSpace(strPersentLine))
                    {
                        strPersentLine = strPersentLine.ToLower();
                        // Lines are lowercased before matching, and the \d+ match keeps only the
                        // first run of digits: "Current Version: 107" gives "107".
                        if (strPersentLine.Contains("success"))
                            Thread.Sleep(1000);
                        else if (strPersentLine.Contains("current version:"))
                            strVersion = Regex.Match(strPersentLine, @"\d+").Value;
                        else if (strPersentLine.Contains("cannot find device"))
                            throw new System.Exception("NUC100 get version failed, because there is no device.");
                        Thread.Sleep(50);
                    }
                }
            }
            catch (System.Exception ) { }

            // Waits at most 5 s for the process to exit after its output closes, then kills one
            // still running and releases it.
            if (oProceedProcess != null)
            {
                if (!oProceedProcess.WaitForExit(5000))
                    oProceedProcess.Kill();
                oProceedProcess.Dispose();
            }
            return strVersion;
        }

        /// <summary>
        /// Copies only if the old folder was removed first, and turns any exception into false.
        /// </summary>
        bool CreateAndMove()
        {
            try
            {
                return (DeleteTempFile() && CopyDirectory(m_DLLInfo.strBinSource, strTempFolderPath));
            }
            catch (System.Exception ) { }
            return false;
        }

        /// <summary>
        /// Recursive copy that overwrites existing files. It returns false on the first file that
        /// fails, in this folder or in a subdirectory.
        /// </summary>
        bool CopyDirectory(string strSource, string strDestination)
        {
            // Creates each destination level before copying into it.
            if (!Directory.Exists(strDestination))
                Directory.CreateDirectory(strDestination);
            
            var oDirectory = new DirectoryInfo(strSource);

            var oFiles = oDirectory.GetFiles();
            foreach (System.IO.FileInfo oFile in oFiles)
            {
                try
                {
                    // Ends any process named after the file minus its extension so an executable
                    // in use can be overwritten; for "data.bin" this ends any process named
                    // "data".
                    KillProcess(oFile.Name);
                    oFile.CopyTo(Path.Combine(strDestination, oFile.Name), true);
                }
                catch (System.Exception ) { return false; }
            }

            var oDirectories = oDirectory.GetDirectories();
            foreach (DirectoryInfo oDirectoryElement in oDirectories)
            {
                try
                {
                    // Recurses into each subfolder with the matching destination path.
                    if (!CopyDirectory(Path.Combine(strSource, oDirectoryElement.Name), Path.Combine(strDestination, oDirectoryElement.Name)))
                        return false;
                }
                catch (System.Exception) { return false; }
            }
            return true;
        }
        /// <summary>
        /// Returns true when the folder is already gone or was deleted with its contents, and false
        /// when deletion threw.
        /// </summary>
        bool DeleteTempFile()
        {
            try
            {
                if (!Directory.Exists(strTempFolderPath))
                    return true;
                // Case-sensitive "exe" match on the full path; the processes named after each
                // match are ended so their files can be deleted.
                var files = from x in Directory.GetFiles(strTempFolderPath) where x.Contains("exe") select x;
                foreach (string file in files)
                    KillProcess(file);
                Directory.Delete(strTempFolderPath, true);
                return true;
            }
            catch (System.Exception) { }
            return false;
        }
        /// <summary>
        /// Returns the FileInfo only for an existing file; a blank path or a missing file throws,
        /// which StartBurn and GetVersion catch.
        /// </summary>
        FileInfo GetFileInfo(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath))
                throw new System.Exception("Path is null or empty.");
            FileInfo fileinfo = new FileInfo(strPath);
            if (fileinfo == null)
                throw new System.Exception("FileInfo is null.");
            if (!fileinfo.Exists) 
                throw new System.Exception("File is not exists.");
            else
                return fileinfo;
        }
        /// <summary>
        /// Accepts a file name or path: "C:\x\tool.exe" becomes "tool", and every process with that
        /// name except the current one is ended; a failure for one process is only reported through
        /// DebugView.
        /// </summary>
        void KillProcess(string ProcessName)
        {
            var oFileInfo = new FileInfo(ProcessName);

            if (!string.IsNullOrEmpty(oFileInfo.Extension))
                ProcessName = oFileInfo.Name.Replace(oFileInfo.Extension, "");
            Process CurrentProcess = Process.GetCurrentProcess();
            Process[] p = Process.GetProcessesByName(ProcessName);
            for (int i = 0; i < p.Length; i++)
            {
                try 
                {
                    if (p[i].Id != CurrentProcess.Id)
                        p[i].Kill();
                }
                catch (Exception ex)
                {
                    DEBUGVIEW.DebugView("ProcessName :" + p[i].ProcessName + ", Error: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Starts the file with no shell and no window, in its own folder, with standard output
        /// redirected so callers can read it line by line; each setting is logged first.
        /// </summary>
        Process CreateProcess(FileInfo oFileInfo, string strArguments, bool bIsTest = false)
        {
            var oProcess = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    FileName = oFileInfo.FullName,
                    WorkingDirectory = oFileInfo.DirectoryName,
                    Arguments = strArguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                },
            };
            LogFile("CreateProcess [FileName]: " + oProcess.StartInfo.FileName);
            LogFile("CreateProcess [WorkingDirectory]: " + oProcess.StartInfo.WorkingDirectory);
            LogFile("CreateProcess [Arguments]: " + oProcess.StartInfo.Arguments);
            LogFile("CreateProcess [UseShellExecute]: " + oProcess.StartInfo.UseShellExecute);
            LogFile("CreateProcess [RedirectStandardOutput]: " + oProcess.StartInfo.RedirectStandardOutput);
            LogFile("CreateProcess [CreateNoWindow]: " + oProcess.StartInfo.CreateNoWindow);
            // With bIsTest set, nothing is started and null is returned.
            if (!bIsTest)
                oProcess.Start();
            else
                return null;
            return oProcess;
        }
        /// <summary>
        /// Reads FWUPdate/TestInfo from verinfo.xml in the current directory; bExist ends false
        /// when the file is missing, unreadable or has no TestInfo node.
        /// </summary>
        BurnTestInfo GetFWBurnTestInfo()
        {
            BurnTestInfo oInfo = new BurnTestInfo();
            oInfo.bExist = true;
            try
            {
                string XMLFile = "verinfo.xml";
                if (!File.Exists(XMLFile))
                    throw new System.Exception("Can't find Version Info");
                XmlReaderSettings ConfigureReaderSetting = new XmlReaderSettings();
                ConfigureReaderSetting.IgnoreComments = true;
                ConfigureReaderSetting.IgnoreProcessingInstructions = true;
                ConfigureReaderSetting.IgnoreWhitespace = true;
                XmlDocument XmlDoc = new XmlDocument();
                using (XmlReader reader = XmlReader.Create(XMLFile, ConfigureReaderSetting))
                {
                    reader.MoveToContent();
                    XmlDoc.Load(reader);
                    XmlNode BaseNode = XmlDoc.SelectSingleNode("FWUPdate");
                    XmlNodeList oTestInfos = BaseNode.SelectNodes("TestInfo");
                    if (oTestInfos.Count == 0)
                    {
                        oInfo.bExist = false;
                        return oInfo;
                    }
                    // Nodes are applied in order, so a later TestInfo overwrites attributes an
                    // earlier one set.
                    foreach (XmlNode OneNode in oTestInfos)
                    {
                        XmlAttribute attrTimes = OneNode.Attributes["Times"];
                        if (attrTimes != null)
                        {
                            string strValue = attrTimes.Value;
                            // An unparsable or non-positive Times becomes 1: TryParse leaves 0 on
                            // failure, and 0 is raised to 1.
                            int.TryParse(strValue, out oInfo.nTimes);
                            if (oInfo.nTimes <= 0)
                                oInfo.nTimes = 1;
                        }
                        XmlAttribute attrDelaySec = OneNode.Attributes["DelaySec"];
                        if (attrDelaySec != null)
                        {
                            string strValue = attrDelaySec.Value;
                            // An unparsable DelaySec leaves 0.
                            int.TryParse(strValue, out oInfo.nDelaySec);
                        }
                        XmlAttribute attrName = OneNode.Attributes["Name"];
                        if (attrName != null)
                        {
                            oInfo.strDllName = attrName.Value;
                        }
                        XmlAttribute attrLog = OneNode.Attributes["Log"];
                        if (attrLog != null)
                        {
                            string strValue = attrLog.Value;
                            // bWriteLog stays false unless Log parses as the boolean true.
                            bool.TryParse(strValue, out oInfo.bWriteLog);
                        }
                    }
                    
                }
            }
            catch (System.Exception) { oInfo.bExist = false; }
            return oInfo;
        }
        /// <summary>
        /// Appends a 12-hour timestamped line such as "3:07:09 PM: text" to the Test_..._NUC100.txt
        /// log, creating the file if needed; nothing is written unless bExist, and write errors are
        /// swallowed.
        /// </summary>
        void LogFile(string strLog, bool bIsWriteLine = true)
        {
            try
            {
                if (m_BurnTestInfo.bExist)
                {
                    if (!File.Exists("Test_" + m_BurnTestInfo.strDllName + "_NUC100.txt"))
                    {
                        using (StreamWriter oCreateLogFile = new StreamWriter("Test_" + m_BurnTestInfo.strDllName + "_NUC100.txt"))
                        {
                            // With bIsWriteLine false the text is written as is, with no timestamp
                            // or newline.
                            if (bIsWriteLine)
                                oCreateLogFile.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ": " + strLog);
                            else
                                oCreateLogFile.Write(strLog);
                        }
                    }
                    else
                    {
                        using (StreamWriter OWriteLog = File.AppendText("Test_" + m_BurnTestInfo.strDllName + "_NUC100.txt"))
                        {
                            if (bIsWriteLine)
                                OWriteLog.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ": " + strLog);
                            else
                                OWriteLog.Write(strLog);
                        }
                    }
                }
            }
            catch (Exception ) { }
        }
        /// <summary>
        /// Settings from verinfo.xml TestInfo nodes; bExist tells whether any were read.
        /// </summary>
        struct BurnTestInfo
        {
            public bool bExist;
            public string strDllName;
            public int nTimes;
            public bool bWriteLog;
            public int nDelaySec;
        }
    }
}
