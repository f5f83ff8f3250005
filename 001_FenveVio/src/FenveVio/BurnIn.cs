/*
 * Runs external command-line tools to write a firmware bin and a serial number to an attached
 * camera, and to read the serial number back. Each result comes from the tool's standard output
 * or, failing that, from a log file it created under RESOURCE\01 during the run. Init must run
 * first: it fills m_DLLInfo, which every later method reads for the tool folder and file names,
 * and it obtains the serial through GetSerialNumber. GetSerialNumber may copy a per-device
 * Device.cfg chosen by PnP ID and keeps the last good serial in Temp.txt. StartBurn writes the
 * bin, BurnSerialNumber writes the serial, and BurnSerialNumberFailCover hands both tools to a
 * batch file. Progress is shared through m_nProcessPersent, and diagnostics go through LogFile,
 * which writes only when verinfo.xml describes a test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using PriveZo.UVCExtension;
using System.Xml;

namespace FenveVio
{
    /// <summary>
    /// Public results are BurnInState values cast to int, except Init, which returns 1 or -1, and
    /// BurnFailCover, which returns -1. Each public method catches its own exceptions, so callers
    /// see failure only through these return values or an empty string.
    /// </summary>
    public class BurnIn : IBurnMethod
    {
        /// <summary>
        /// Filled by GetFWBurnTestInfo from the TestInfo attributes in verinfo.xml. Within this
        /// class only bExist and strDllName decide behaviour: together they control whether LogFile
        /// writes, and to which file.
        /// </summary>
        private struct BurnTestInfo
        {
            /// <summary>
            /// Set to false when verinfo.xml is missing, cannot be parsed or has no TestInfo node.
            /// LogFile and Init's log-file creation do nothing while it is false.
            /// </summary>
            public bool bExist;
            /// <summary>
            /// Taken from the Name attribute. If several TestInfo nodes carry one, the last node
            /// read wins, because the loop overwrites the field on each node. A null name gives the
            /// file name Test__EJ511.txt.
            /// </summary>
            public string strDllName;
            /// <summary>
            /// Parsed from the Times attribute. When the attribute exists but is unparseable, zero
            /// or negative, the value becomes 1; e.g. "abc" gives 1 and "5" gives 5. An absent
            /// attribute leaves the value at 0.
            /// </summary>
            public int nTimes;
            /// <summary>
            /// bool.TryParse accepts "true" or "false" in any letter case; any other text leaves
            /// the value false.
            /// </summary>
            public bool bWriteLog;
            /// <summary>
            /// Parsed from DelaySec with no clamp, so an unparseable value becomes 0 and a negative
            /// one is kept.
            /// </summary>
            public int nDelaySec;
        }

        /// <summary>
        /// Filled field by field in Init. strSerialNumber is set there only after GetSerialNumber
        /// returns a non-empty value, and BurnSerialNumber passes it to the serial tool.
        /// </summary>
        private BurnToolInfo m_DLLInfo = new BurnToolInfo();
        /// <summary>
        /// Reloaded at the start of StartBurn and GetSerialNumber, and again in Init.
        /// BurnSerialNumber and BurnSerialNumberFailCover log under whatever was loaded last.
        /// </summary>
        private BurnTestInfo m_BurnTestInfo = new BurnTestInfo();
        /// <summary>
        /// Progress in percent for callers to poll. When a serial burn follows, StartBurn scales
        /// the firmware part to 95, BurnSerialNumber starts from 95 when a firmware burn was
        /// needed, and it sets 100 on success.
        /// </summary>
        public double nProcessPersent { get { return m_nProcessPersent; } }
        private double m_nProcessPersent;

        /// <summary>
        /// Matched by position against m_sCfgFilename: a display name containing the entry at index
        /// i selects the config file at index i. The first match in array order wins.
        /// </summary>
        private string[] m_sDevicePnPID = new string[] { "vid_07ca&pid_0570", "vid_07ca&pid_1570" };
        private string[] m_sCfgFilename = new string[] { "Device_0570.cfg", "Device_1570.cfg" };
        /// <summary>
        /// Stays -1 until GetSerialNumber finds a PnP ID in the device's display name. Only that
        /// method reads or writes it.
        /// </summary>
        private int m_nDeviceIndex = -1;
        
        /// <summary>
        /// Looks in strBinSource for the config (strSerialConfig), the firmware bin (through
        /// GetBinFileNameWithPnpID) and the burn tool (strBurnExe). Any missing file throws, and
        /// the catch turns it into FAIL. The tool is then run as `B "bin" "config"`, and its output
        /// decides the result; when no pass line appears, the run falls back to the tool's own log.
        /// </summary>
        public int StartBurn()
        {
            // Reloaded here so that the LogFile calls in this run use the current verinfo.xml.
            m_BurnTestInfo = GetFWBurnTestInfo();
            BurnInState eState = BurnInState.FAIL;
            Process oProcess = null;

            try
            {
                // Reset so that a caller polling during this run does not see progress left over
                // from an earlier call.
                m_nProcessPersent = 0;

                if (!Directory.Exists(m_DLLInfo.strBinSource))
                {
                    throw new Exception("Wrong directory input.");
                }

                // The case-insensitive test runs against the whole path that GetFiles returns, not
                // only the file name. The first hit in GetFiles order is used below.
                IEnumerable<string> oConfigFileArray = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialConfig.ToLower()));

                if (oConfigFileArray.Count() <= 0)
                {
                    throw new Exception("Error: ConfigFile count == 0");
                }

                string oBinFile = "";

                // GetBinFileNameWithPnpID reports every failure as an empty or null result, so
                // this blank check is the only way the lookup's failure reaches this method.
                if (string.IsNullOrWhiteSpace(oBinFile = GetBinFileNameWithPnpID(m_DLLInfo.strBurnBin)))
                {
                    throw new Exception("Error: Bin count == 0");
                }

                IEnumerable<string> oExeFile = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strBurnExe.ToLower()));

                if (oExeFile.Count() <= 0)
                {
                    throw new Exception("Error: Exe count == 0");
                }

                // GetFileInfo throws for a blank path or a missing file. These three calls
                // therefore either yield existing files or jump to the catch with FAIL.
                FileInfo oExecuteProgram = GetFileInfo(oExeFile.First());
                FileInfo oBinInfo = GetFileInfo(oBinFile);
                FileInfo oConfigInfo = GetFileInfo(oConfigFileArray.First());

                if (oExecuteProgram == null)
                {
                    throw new Exception("Error: oExecuteProgram == null");
                }

                // Ends every running process with the same name as the tool, other than this one,
                // before a new run is started.
                KillProcess(oExecuteProgram.Name);

                LogFile("Start Burn ========================");

                // Taken before the tool starts, so a log that it creates at once falls inside the
                // window checked below.
                DateTime StartTime = DateTime.Now;

                // Only bare file names are passed. CreateProcess sets the working directory to the
                // tool's folder, so the bin and config must be reachable relative to that folder.
                oProcess = CreateProcess(oExecuteProgram, "B \"" + oBinInfo.Name + "\" \"" + oConfigInfo.Name + "\"");

                if (oProcess == null)
                {
                    throw new Exception("Null process.");
                }

                // The tool's own file size serves as the progress denominator until the output
                // reports a binfilelength line.
                double dFileLength = oExecuteProgram.Length;

                // Reading continues until the tool closes its output. A throw inside the loop
                // stops reading; the process is then waited on below and killed if it runs on.
                while (!oProcess.StandardOutput.EndOfStream)
                {
                    string strOutput = oProcess.StandardOutput.ReadLine();

                    // Each line is lowercased first, so every keyword check below uses lowercase
                    // text.
                    if (!string.IsNullOrWhiteSpace(strOutput))
                    {
                        strOutput = strOutput.ToLower();
                        Console.WriteLine(strOutput);
                        LogFile("StartBurn => " + strOutput);

                        // 取得Bin的大小
                        if (strOutput.Contains("binfilelength"))
                        {
                            // Takes the first run of digits in the line. For a line "binfilelength
                            // = 65536", the denominator becomes 65536. A line with no digits
                            // yields an empty match, the parse fails and the burn counts as FAIL.
                            string oFileLength = (System.Text.RegularExpressions.Regex.Match(strOutput, @"\d+")).Value;

                            int nFileLength = 0;

                            if (!int.TryParse(oFileLength, out nFileLength))
                            {
                                throw new Exception("Fail");
                            }

                            dFileLength = nFileLength;
                        }

                        // 是否燒錄成功
                        if (strOutput.Contains("burn pass"))
                        {
                            // 成功直接設定為Burn的比例
                            m_nProcessPersent = m_DLLInfo.bIsSerialBurn ? 95 : 100;
                            // Reading goes on after a pass. A later line with "fail" or "cannot
                            // find device" still throws, and the catch overrides this SUCCESS with
                            // FAIL.
                            eState = BurnInState.SUCCESS;
                        }

                        // 可以直接離開, 也可以等待程式自動結束
                        else if (strOutput.Contains("fail") || strOutput.Contains("faield"))
                        {
                            // This check only runs when the same line lacks "burn pass", so a line
                            // containing both counts as a pass.
                            throw new Exception("EJ511 burn failed.");
                        }

                        // 設定進度
                        else if (strOutput.Contains("offsetstart : offsetend"))
                        {
                            // Again the first digit run in the line. If that number is 32768, the
                            // length is 65536 and a serial burn follows, progress becomes 32768 /
                            // 65536 * 95 = 47.5.
                            string oProcessValue = (System.Text.RegularExpressions.Regex.Match(strOutput, @"\d+")).Value;

                            int nProcess = 0;

                            if (!int.TryParse(oProcessValue, out nProcess))
                            {
                                throw new Exception("Fail");
                            }

                            m_nProcessPersent = nProcess / dFileLength * (m_DLLInfo.bIsSerialBurn ? 95 : 100);
                            LogFile("Current =>" + m_nProcessPersent + "%");
                        }
                        else if (strOutput.Contains("cannot find device"))
                        {
                            // The generic "fail" test comes before this one, so a device-missing
                            // line that also contains "fail" produces the generic message instead.
                            throw new Exception("EJ511 burn failed, because there is no device.");
                        }
                    }
                }

                // 檢查有沒有寫入到log裡面
                if (eState != BurnInState.SUCCESS)
                {
                    // EndTime is taken after the output stream closes. A log file counts only if
                    // it was created between StartTime and EndTime, both ends included.
                    DateTime EndTime = DateTime.Now;
                    // The relative path resolves against the process's current directory, not
                    // strBinSource or the tool's folder. A missing folder makes GetFiles throw,
                    // which ends in FAIL.
                    string sFolderPath = @".\RESOURCE\01\Log_P2pdRomProgram";
                    string[] files = Directory.GetFiles(sFolderPath, "*.log");
                    if (files.Length == 0)
                    {
                        throw new Exception("EJ511 burn failed, because not find new log file!");
                    }
                    bool bFindFile = false;
                    string sFoundLogFile = "";
                    // 2013/9/29 新的burn工具不會存在search和target的那兩行,所以找到的第一個log file會是開始燒錄時產生的檔案
                    for (int i = 0; i < files.Length; i++)
                    {
                        DateTime FileCreatedTime = File.GetCreationTime(files[i]);
                        string strErr = "File=" + files[i] + ", File created time=" + FileCreatedTime.ToString() + ",begin time=" + StartTime.ToString() + ",end time=" + EndTime.ToString();
                        string strDebug = "EJ511 burn, to find new log file.." + "\n" + strErr;
                        LogFile(strDebug);

                        // The first Compare is non-positive when the file was created at or after
                        // StartTime; the second is non-negative when it was created at or before
                        // EndTime.
                        if (DateTime.Compare(StartTime, FileCreatedTime) <= 0 && DateTime.Compare(EndTime, FileCreatedTime) >= 0)
                        {
                            sFoundLogFile = files[i];
                            bFindFile = true;
                            break;
                        }
                    }

                    if (!bFindFile)
                    {
                        throw new Exception("EJ511 burn failed, because not find new log file!");
                    }

                    string strContent = File.ReadAllText(sFoundLogFile);

                    if (strContent.Length == 0)
                    {
                        throw new Exception("EJ511 burn failed, because log file is empty!");
                    }

                    // 可判斷燒錄成功的關鍵字位置:13~22, 確認裡面是否含有"Burn Pass"
                    string strCheck = strContent.Substring(strContent.Length - 14, 9);
                    // The slice above is the 9 characters that start 14 characters from the end.
                    // For a 100-character log that is indices 86 to 94, with 5 characters after
                    // it. A log shorter than 14 characters makes Substring throw, which ends in
                    // FAIL.
                    if (String.Compare(strCheck, "Burn Pass") == 0)
                    {
                        LogFile("Found- Burn Pass");
                        eState = BurnInState.SUCCESS;
                    }
                    else
                    {
                        // On a mismatch the whole tool log, its length and the compared slice are
                        // copied into the test log.
                        LogFile("ERROR: ISP tool return Burn Fail!");
                        LogFile(sFoundLogFile + "[log Content]");
                        LogFile(strContent);
                        LogFile("log file length=" + strContent.Length.ToString());
                        LogFile("Target content=" + strCheck);
                        eState = BurnInState.FAIL;
                    }
                }
            }
            catch (Exception ex)
            {
                // DebugView has an empty body, so LogFile is the only record of the error.
                DebugView(ex.Message);
                LogFile("StartBurn occur error, " + ex.Message);
                eState = BurnInState.FAIL;
            }

            if (oProcess != null)
            {
                // This is reached on success and failure alike. It allows up to 5000 ms for exit,
                // and the returned result does not depend on whether the tool exits. A tool still
                // running then is killed, and the process is released.
                if (!oProcess.WaitForExit(5000))
                {
                    oProcess.Kill();
                }
                oProcess.Dispose();
            }

            LogFile("StartBurn Finished. Result: " + (eState == BurnInState.SUCCESS ? "Success" : "Fail") + " ========================");
            // Only SUCCESS or FAIL can be returned here.
            return (int)eState;
        }

        /// <summary>
        /// Does no work and returns -1 on every call.
        /// </summary>
        public int BurnFailCover()
        {
            return -1;
        }

        /// <summary>
        /// Runs the serial tool as `SER &lt;serial&gt; "config"`, using the serial that Init
        /// stored. Unlike StartBurn, output lines are checked with their case unchanged, so "Burn
        /// Pass" and "Fail" must match exactly. Without a pass line, the newest log under
        /// Log_P2pdRomMisc decides the result.
        /// </summary>
        public int BurnSerialNumber()
        {
            BurnInState eState = BurnInState.FAIL;
            Process oProcess = null;
            string[] o_serialExe_File = new string[1];
            string[] o_conf_File = new string[1];

            try
            {
                // Progress starts at 95 when a firmware burn ran before, otherwise at 0, and jumps
                // to 100 on a pass line.
                m_nProcessPersent = m_DLLInfo.bIsNeedBurn ? 95 : 0;

                if (!Directory.Exists(m_DLLInfo.strBinSource))
                {
                    throw new Exception("Wrong directory input.");
                }

                // ToArray runs the directory filter once; the count and First below then use that
                // result.
                o_serialExe_File = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialExe.ToLower())).ToArray();

                if (o_serialExe_File.Count() <= 0)
                {
                    throw new Exception("Error: Exe count == 0");
                }

                o_conf_File = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialConfig.ToLower())).ToArray();

                if (o_conf_File.Count() <= 0)
                {
                    throw new Exception("Error: ConfigFile count == 0");
                }

                FileInfo oExecuteProgram = GetFileInfo(o_serialExe_File.First());
                FileInfo oConfigInfo = GetFileInfo(o_conf_File.First());

                DateTime StartTime = DateTime.Now;
                // The serial goes in unquoted and the config name quoted. The tool runs from its
                // own folder, like the burn tool.
                oProcess = CreateProcess(oExecuteProgram, "SER " + m_DLLInfo.strSerialNumber + " \"" + oConfigInfo.Name + "\"");

                if (oProcess == null)
                {
                    throw new Exception("Null process.");
                }

                LogFile("BurnSerialNumber start ========================");
                
                while (!oProcess.StandardOutput.EndOfStream)
                {
                    string oProgramOutPut = oProcess.StandardOutput.ReadLine();
                    Console.Out.WriteLine(oProgramOutPut);
                    LogFile("BurnSerialNumber => " + oProgramOutPut);

                    // As in StartBurn, a pass does not stop reading. A later "Fail" line throws,
                    // and the catch sets FAIL.
                    if (oProgramOutPut.Contains("Burn Pass"))
                    {
                        m_nProcessPersent = 100;
                        eState = BurnInState.SUCCESS;
                    }
                    else if(oProgramOutPut.Contains("Fail"))
                    {
                        throw new Exception("EJ511 burn failed.");
                    }
                    else if (oProgramOutPut.Contains("Cannot find device"))
                    {
                        throw new Exception("EJ511 burn failed, because there is no device.");
                    }
                    else if (oProgramOutPut.Contains("Cannot open Config"))
                    {
                        throw new Exception("EJ511 burn failed, because config can not open or path is wrong.");
                    }
                }

                // Entered only when no pass line was seen. The state is still FAIL at this point,
                // so a mismatch below leaves it FAIL without setting it again.
                if (eState == BurnInState.FAIL)
                {
                    DateTime EndTime = DateTime.Now;
                     // This tool logs to a different folder from the firmware burn, under the same
                     // current-directory-relative root.
                     string sFolderPath = @".\RESOURCE\01\Log_P2pdRomMisc";
                     string[] files = Directory.GetFiles(sFolderPath, "*.log");
                     if (files.Length == 0)
                     {
                        throw new Exception("EJ511 burn serial number failed, because there is no log file!");
                     }
                     bool bFindFile = false ;
                     string sFoundLogFile = "";
                     for (int i = 0; i < files.Length; i++)
                     {
                        DateTime FileCreatedTime = File.GetCreationTime(files[i]);
                        string strErr = "File=" + files[i] + ", File created time=" + FileCreatedTime.ToString() + ",begin time=" + StartTime.ToString() + ",end time=" + EndTime.ToString();
                        string strDebug = "EJ511 burn serial, to find new log file.." + "\n" + strErr;
                        LogFile(strDebug);
     
                         if (DateTime.Compare(StartTime, FileCreatedTime) <= 0 && DateTime.Compare(EndTime, FileCreatedTime) >= 0)
                         {
                             sFoundLogFile = files[i];
                             bFindFile = true;
                             break;
                         }
                     }

                     if (!bFindFile)
                     {
                         throw new Exception("EJ511 burn serial number failed, because not find new log file!");
                     }
     
                     string strContent = File.ReadAllText(sFoundLogFile);
                     if (strContent.Length == 0)
                     {
                         throw new Exception("EJ511 burn serial number failed, because log file is empty!");
                     }
                        
                     // 可判斷燒錄成功的關鍵字位置:13~22, 確認裡面是否含有"Burn Pass"
                     string strCheck = strContent.Substring(strContent.Length - 14, 9);
                     // The same 14-from-end slice test as in StartBurn, with the same throw for a
                     // log under 14 characters.
                     if (String.Compare(strCheck, "Burn Pass") == 0)
                     {
                         LogFile("Found- Burn (Serial) Pass");
                         eState = BurnInState.SUCCESS;
                     }
                     else
                     {    
                        LogFile("ERROR: ISP tool return (burn serial number) Fail!");
                        LogFile(sFoundLogFile + "[log Content]");
                        LogFile(strContent);
                        LogFile("log file length=" + strContent.Length.ToString());
                        LogFile("Target content=" + strCheck);
                     }
                }
            }
            catch (Exception ex)
            {
                DebugView(ex.Message);
                LogFile("BurnSerialNumber occur error, " + ex.Message);
                eState = BurnInState.FAIL;
            }

            if (oProcess != null)
            {
                if (!oProcess.WaitForExit(5000))
                {
                    oProcess.Kill();
                }
                oProcess.Dispose();
            }

            LogFile("BurnSerialNumber Finished. Result: " + (eState == BurnInState.SUCCESS ? "Success" : "Fail") + " ========================");
            // The file is deleted after a successful write, so the next GetSerialNumber detects the
            // camera again and copies a fresh Device.cfg. File.Copy there does not overwrite, so
            // the file must be gone first. After a failure the recovery step still needs it and
            // deletes it itself.
            if (eState == BurnInState.SUCCESS && File.Exists("RESOURCE/01/Device.cfg"))
            {
                File.Delete("RESOURCE/01/Device.cfg");
            }
            return (int)eState;
        }
        
        /// <summary>
        /// Collects the serial tool, config, a file whose path contains "batchtool", the
        /// PnP-selected bin and the burn tool from strBinSource. It then runs the batch with their
        /// names and judges the result only by the batch's exit. Device.cfg is deleted whatever the
        /// outcome.
        /// </summary>
        public int BurnSerialNumberFailCover()
        {
            // Starts as UNKNOWN so that the final step can turn any state not set to FAIL into
            // SUCCESS.
            BurnInState eState = BurnInState.UNKNOWN;
            Process oProcess = null;
            string[] o_serialExe_File = new string[1];
            string[] o_conf_File = new string[1];
            string[] o_bat_File = new string[1];

            try
            {
                // Progress follows the same rule as BurnSerialNumber; this method never raises it.
                m_nProcessPersent = m_DLLInfo.bIsNeedBurn ? 95 : 0;

                if (!Directory.Exists(m_DLLInfo.strBinSource))
                {
                    throw new Exception("Wrong directory input.");
                }

                o_serialExe_File = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialExe.ToLower())).ToArray();

                if (o_serialExe_File.Count() <= 0)
                {
                    throw new Exception("Error: Exe count == 0");
                }

                o_conf_File = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialConfig.ToLower())).ToArray();

                if (o_conf_File.Count() <= 0)
                {
                    throw new Exception("Error: ConfigFile count == 0");
                }

                FileInfo oSerialExeInfo = GetFileInfo(o_serialExe_File.First());
                FileInfo oConfigInfo = GetFileInfo(o_conf_File.First());

                // 取得Batch產生的檔案
                o_bat_File = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains("batchtool")).ToArray();

                // The batch is searched by a fixed case-insensitive substring of the path, not by
                // a setting from m_DLLInfo.
                if (o_bat_File.Count() <= 0)
                {
                    throw new Exception("Error: BatchFile count == 0");
                }

                FileInfo oBatInfo = GetFileInfo(o_bat_File.First());

                IEnumerable<string> oConfigFile = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialConfig.ToLower()));

                if (oConfigFile.Count() <= 0)
                {
                    throw new Exception("Error: ConfigFile count == 0");
                }

                // 取得Burn的檔案
                string oBinFile = "";

                // The bin is chosen by PnP ID as in StartBurn, so a multi-bin setting needs the
                // device attached at this point.
                if (string.IsNullOrWhiteSpace(oBinFile = GetBinFileNameWithPnpID(m_DLLInfo.strBurnBin)))
                {
                    throw new Exception("Error: Bin count == 0");
                }

                // 取得Exe
                IEnumerable<string> oExeFile = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strBurnExe.ToLower()));

                if (oExeFile.Count() <= 0)
                {
                    throw new Exception("Error: Exe count == 0");
                }

                FileInfo oExeInfo = GetFileInfo(oExeFile.First());
                FileInfo oBinInfo = GetFileInfo(oBinFile);


                LogFile("BurnSerialNumberFailCover start ========================");
                // The batch file receives, in order, the burn tool, the bin, the config and the
                // serial tool, each as a quoted name of its own.
                oProcess = CreateProcess(oBatInfo, "\"" + oExeInfo.Name + "\"" + " \"" + oBinInfo.Name + "\"" + " \"" + oConfigInfo.Name + "\"" + " \"" + oSerialExeInfo.Name + "\"");
                if (oProcess == null)
                {
                    throw new Exception("Null process.");
                }
            }
            catch (Exception ex)
            {
                DebugView(ex.Message);
                LogFile("BurnSerialNumberFailCover occur error, " + ex.Message);
                eState = BurnInState.FAIL;
            }

            if (oProcess != null)
            {
                // The output is read to its end, so a full pipe cannot block the batch. The batch
                // then has up to 5000 ms to exit, and only an exit code of 0 counts as recovered.
                oProcess.StandardOutput.ReadToEnd();
                // Thanks to the short-circuit, ExitCode is read only after the batch has exited;
                // reading it on a running process would throw. For example, an exit code of 1
                // gives FAIL.
                if (!oProcess.WaitForExit(5000) || oProcess.ExitCode != 0)
                {
                    eState = BurnInState.FAIL;
                }
            }

            // Any other state, including the starting UNKNOWN, becomes SUCCESS.
            if (eState != BurnInState.FAIL)
            {
                // Reached with FAIL when a lookup or the start threw, or when the batch timed out
                // or exited non-zero; every other path yields SUCCESS.
                eState = BurnInState.SUCCESS;
            }

            LogFile("BurnSerialNumberFailCover Finished. Result: " + (eState == BurnInState.SUCCESS ? "Success" : "Fail") + " ========================");
            // Deleted as in BurnSerialNumber, now that the recovery is done with it.
            if (File.Exists("RESOURCE/01/Device.cfg"))
            {
                File.Delete("RESOURCE/01/Device.cfg");
            }
            return (int)eState;
        }

        /// <summary>
        /// Gets the camera's serial number and returns it, or "" on failure. It first makes sure
        /// Device.cfg exists by detecting the device, then runs the serial tool as `GSER "config"`.
        /// If that gives nothing, it falls back to a log. A blank or non-alphanumeric result is
        /// replaced by a random 14-digit serial, and the result is then reconciled with Temp.txt.
        /// </summary>
        private string GetSerialNumber()
        {
            m_BurnTestInfo = GetFWBurnTestInfo();
            string strSerialNumber = "";
            Process oProcess = null;

            try
            {
                //找一下版本
                if (!File.Exists(@"./RESOURCE/01/Device.cfg"))
                {
                    // Device.cfg is built only when absent, and an existing file is reused
                    // unchanged. Detection steps throw when the UVC init, the device check or
                    // GetDisplayName fails.
                    UVCExtensionMethod myDevice = new UVCExtensionMethod();
                    if (!myDevice.Init())
                    {
                        throw new Exception("UVC init fail.");
                    }
                    if (!myDevice.bIsAnyDeviceExist())
                    {
                        throw new Exception("Not found any device.");
                    }
                    else
                    {
                        string sDispName = "";
                        if (myDevice.GetDisplayName(out sDispName) && !String.IsNullOrWhiteSpace(sDispName))
                        {
                            // The display name is searched case-sensitively for each PnP ID. For
                            // example, a name containing the second ID sets index 1 and copies
                            // Device_1570.cfg to Device.cfg.
                            for (int i = 0; i < m_sDevicePnPID.Length; i++)
                            {
                                if (sDispName.Contains(m_sDevicePnPID[i]))
                                {
                                    m_nDeviceIndex = i;
                                    break;
                                }
                            }
                            if (m_nDeviceIndex != -1)
                                File.Copy(@"./RESOURCE/01/" + m_sCfgFilename[m_nDeviceIndex], @"./RESOURCE/01/Device.cfg");
                            else
                                throw new Exception("Not found any GC570 device.");
                        }
                        else
                        {
                            throw new Exception("UvcLib.GetDisplayName() fail!");
                        }
                    }
                }

                // From here the method runs even when Device.cfg already existed, so it needs
                // either that file or a detected device.
                if (!Directory.Exists(m_DLLInfo.strBinSource))
                {
                    strSerialNumber = "";
                    throw new Exception("Wrong directory input.");
                }

                LogFile("GetSerialNumber m_DLLInfo.strBinSource, " + m_DLLInfo.strBinSource);

                IEnumerable<string> oExeFile = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialExe.ToLower()));
                LogFile("GetSerialNumber oExeFile, " + oExeFile.First());
                if (oExeFile == null || oExeFile.Count() <= 0)
                {
                    throw new Exception("Error: Exe count == 0");
                }

                IEnumerable<string> oConfigFile = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strSerialConfig.ToLower()));
                LogFile("GetSerialNumber oConfigFile, " + oConfigFile.First());
                if (oConfigFile == null || oConfigFile.Count() <= 0)
                {
                    throw new Exception("Error: ConfigFile count == 0");
                }

                FileInfo oExeInfo = GetFileInfo(oExeFile.First());
                FileInfo oConfigInfo = GetFileInfo(oConfigFile.First());
                LogFile("GetSerialNumber oExeInfo, " + oExeInfo.FullName);
                LogFile("GetSerialNumber oConfigInfo, " + oConfigInfo.FullName);

                DateTime StartTime = DateTime.Now;
                // The command word and the quoted config name are separated by two spaces.
                oProcess = CreateProcess(oExeInfo, "GSER" + "  \"" + oConfigInfo.Name + "\"");
                if (oProcess == null)
                {
                    throw new Exception("Null process.");
                }

                LogFile("GetSerialNumber start ========================");
                
                while (!oProcess.StandardOutput.EndOfStream)
                {
                    string oProgramOutPut = oProcess.StandardOutput.ReadLine();
                    Console.Out.WriteLine(oProgramOutPut);
                    LogFile("GetSerialNumber => " + oProgramOutPut);
                        
                    // The prefix is removed only when the line matches it exactly, leading space
                    // included. For example, " Function_GetSerialNumber, The Serial Number :
                    // AB12\0\0" becomes "AB12" once the NUL characters are removed. If several
                    // such lines appear, the last one wins.
                    if (oProgramOutPut.Contains(@"The Serial Number :"))
                    {
                        strSerialNumber = oProgramOutPut.Replace(" Function_GetSerialNumber, The Serial Number : ", "");
                        strSerialNumber = strSerialNumber.Replace("\0", "");
                    }
                    else if (oProgramOutPut.Contains("Cannot find device"))
                    {
                        throw new Exception("EJ511 burn failed, because there is no device.");
                    }
                    else if (oProgramOutPut.Contains("Cannot open Config"))
                    {
                        throw new Exception("EJ511 burn failed, because config can not open or path is wrong.");
                    }
                }

                // The log fallback runs only when the tool's output carried no usable serial. The
                // empty string starts the appending below.
                if(strSerialNumber == "")
                {
                    DateTime EndTime = DateTime.Now;
                    string sFolderPath = @".\RESOURCE\01\Log_P2pdRomMisc";
                    string[] files = Directory.GetFiles(sFolderPath, "*.log");
                    if (files.Length == 0)
                    {
                        throw new Exception("EJ511 get serial number failed, because not find new log file!");
                    }
                    bool bFindFile = false;
                    string sFoundLogFile = "";
                    // 2013/9/29 新的 GSER 指令不會產生 Misc.log; 而且也只會產生一個 log file, 所以可以直接解出最後產生的那個 log file
                    for (int i = 0; i < files.Length; i++)
                    {
                        DateTime FileCreatedTime = File.GetCreationTime(files[i]);
                        string strErr = "File=" + files[i] + ", File created time=" + FileCreatedTime.ToString() + ",begin time=" + StartTime.ToString() + ",end time=" + EndTime.ToString();
                        string strDebug = "EJ511 get serial, to find new log file.." + "\n" + strErr;
                        LogFile(strDebug);

                        if (DateTime.Compare(StartTime, FileCreatedTime) <= 0 && DateTime.Compare(EndTime, FileCreatedTime) >= 0)
                        {
                            sFoundLogFile = files[i];
                            bFindFile = true;
                            break;
                        }
                    }

                    if (!bFindFile)
                    {
                        throw new Exception("EJ511 get serial number failed, because not find new log file!");
                    }

                    string strContent = File.ReadAllText(sFoundLogFile);

                    if (strContent.Length == 0)
                    {
                        throw new Exception("EJ511 get serial number failed, because log file is empty!");
                    }

                    // 可判斷燒錄成功的關鍵字位置:13~22, 確認裡面是否含有"Burn Pass" -> 改成"Burn Pass"會在最裡面
                    string strCheck = strContent.Substring(strContent.Length - 14, 9);
                    if (String.Compare(strCheck, "Burn Pass") == 0)
                    {
                        LogFile("Found- Burn Pass");
                        // 找本機序號
                        int nHeaderIndex = strContent.IndexOf("The Serial Number : ", StringComparison.Ordinal);

                        // The 20 skipped characters are exactly the length of "The Serial Number :
                        // ".
                        if (nHeaderIndex >= 0)
                        {
                            int nSerialStartIndex = nHeaderIndex + 20;

                            // Takes 14 characters, one at every second position. With the header
                            // at index 100, it reads indices 120, 122 and so on up to 146. A log
                            // ending earlier makes Substring throw, and the catch clears the
                            // serial.
                            for (int i = 0; i < 14; i++)
                            {
                                strSerialNumber = strSerialNumber + strContent.Substring(nSerialStartIndex + (i * 2), 1);
                            }
                        }
                        else
                        {
                            throw new Exception("EJ511 get serial number failed, because can't find header string!");
                        }
                    }
                    else
                    {
                        // No exception is thrown here. The serial stays empty and is therefore
                        // judged invalid below, so this path ends with a random serial, not an
                        // empty one.
                        LogFile("ERROR: ISP tool return (get serial number) Fail!");
                        LogFile(sFoundLogFile + "[log Content]");
                        LogFile(strContent);
                        LogFile("log file length=" + strContent.Length.ToString());
                        LogFile("Target content=" + strCheck);
                    }
                }

                LogFile("GetSerialNumber Finished. ... Double check content.");
                bool bIsInvalid = false;
                if (String.IsNullOrWhiteSpace(strSerialNumber))
                {
                    bIsInvalid = true;
                }
                else
                {
                    // The check runs on an upper-cased copy while the serial keeps its case. For
                    // example, "ab12" passes as it is, while "AB-1" fails at index 2 with byte 45.
                    string strUpperSerial = strSerialNumber.ToUpper();
                    byte[] arrSerialBytes = Encoding.Default.GetBytes(strUpperSerial);
                    for (int i = 0; i < strSerialNumber.Length; i++)
                    {
                        bool bIsDigit = arrSerialBytes[i] >= '0' && arrSerialBytes[i] <= '9';
                        bool bIsLetter = arrSerialBytes[i] >= 'A' && arrSerialBytes[i] <= 'Z';
                        if (!bIsDigit && !bIsLetter)
                        {
                            string strInvalid = "GetSerialNumber Finished.. Find Invalid serial number! index=" + i.ToString() + ",data(10 base)=" + arrSerialBytes[i].ToString() + ",org=" + strUpperSerial[i].ToString();
                            LogFile(strInvalid);
                            bIsInvalid = true;
                            break;
                        }
                    }
                }

                // 序號不合法時, 產生一組亂數序號
                if (bIsInvalid)
                {
                    // Eight random bytes become a non-negative long. If those bytes form
                    // long.MinValue, Math.Abs throws OverflowException and the catch clears the
                    // serial.
                    Random oRandom = new Random();
                    byte[] arrRandomBytes = new byte[8];
                    oRandom.NextBytes(arrRandomBytes);
                    long nRandomValue = Math.Abs(BitConverter.ToInt64(arrRandomBytes, 0));
                    int nDigitCount = nRandomValue.ToString().Length;
                    // Ten or more digits... no: 14 or more digits are cut to the first 14, and
                    // fewer are padded on the right with zeros. For example, 9223372036854775807
                    // becomes "92233720368547", and 123456789012 becomes "12345678901200".
                    if (nDigitCount >= 14)
                    {
                        strSerialNumber = nRandomValue.ToString().Substring(0, 14);
                    }
                    else
                    {
                        strSerialNumber = nRandomValue.ToString();
                        char cPadding = '0';
                        for (int i = 0; i < 14 - nDigitCount; i++)
                        {
                            strSerialNumber = strSerialNumber + cPadding.ToString();
                        }
                    }
                    LogFile("GetSerialNumber Finished. IsInvalid serial number, then the new one= " + strSerialNumber);
                }
            }
            catch (Exception ex)
            {
                DebugView(ex.Message);
                LogFile("GetSerialNumber occur error, " + ex.Message);
                // An empty result here still reaches the Temp.txt step below, which may supply the
                // saved serial.
                strSerialNumber = "";
            }

            if (oProcess != null)
            {
                if (!oProcess.WaitForExit(5000))
                {
                    oProcess.Kill();
                }
                oProcess.Dispose();
            }
            LogFile("GetSerialNumber Finished. strSerialNumber :" + strSerialNumber + "===111==========================");
            String strSerialNumberInSaveFile = "";
            // An empty serial is replaced by the saved one when Temp.txt's first line is non-blank,
            // and a non-empty serial is always saved to it.
            if (ReadWriteSerilNumber(ref strSerialNumberInSaveFile, false) || !String.IsNullOrWhiteSpace(strSerialNumber))
            {
                // 沒取到, 就直接用存檔時的, 存檔時會是第一次燒入則沿用, 否則是亂數
                if (String.IsNullOrWhiteSpace(strSerialNumber))
                {
                    // The left operand of the test above always runs first, so Temp.txt is read on
                    // every call. When the saved value is used, it is written back unchanged and
                    // returned.
                    if (!String.IsNullOrWhiteSpace(strSerialNumberInSaveFile))
                    {
                        ReadWriteSerilNumber(ref strSerialNumberInSaveFile, true);
                        strSerialNumber = strSerialNumberInSaveFile;
                        LogFile("GetSerialNumber Finished. strSerialNumber get from file: " + strSerialNumber + " =============================");
                    }
                }
                else
                {
                    ReadWriteSerilNumber(ref strSerialNumber, true);
                }
            }

            LogFile("GetSerialNumber Finished. Result: " + (String.IsNullOrWhiteSpace(strSerialNumber) ? "Fail" : "Success") + " ========================");
            return strSerialNumber;
        }

        /// <summary>
        /// The fields of oInfo are copied one by one into m_DLLInfo. The serial is then read, and
        /// the method stops with -1 when none can be had, before strSerialNumber is stored. A
        /// return of 1 means the serial is stored and the burn methods can use it.
        /// </summary>
        public int Init(BurnToolInfo oInfo)
        {
            m_nProcessPersent = 0;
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

            // Only null or empty is replaced with the current directory; a whitespace-only path is
            // kept and later fails Directory.Exists.
            if (string.IsNullOrEmpty(m_DLLInfo.strBinSource))
            {
                m_DLLInfo.strBinSource = Directory.GetCurrentDirectory();
            }

            string strSerialNumber = GetSerialNumber();

            if (string.IsNullOrEmpty(strSerialNumber))
            {
                return -1;
            }

            m_DLLInfo.strSerialNumber = strSerialNumber;
            DebugView("SUCCESS");

            m_BurnTestInfo = GetFWBurnTestInfo();
            // Creates an empty test log in the current directory when verinfo.xml describes a
            // test. LogFile also creates the file on its first write, so this only ensures it
            // exists even when nothing gets logged.
            if (m_BurnTestInfo.bExist)
            {
                if (!File.Exists("Test_" + m_BurnTestInfo.strDllName + "_EJ511.txt"))
                {
                    using (StreamWriter writer = new StreamWriter("Test_" + m_BurnTestInfo.strDllName + "_EJ511.txt"))
                    {
                    }
                }
            }

            return 1;
        }

        // EEPROM Version
        public string GetVersion()
        {
            string strVersion = "";

            try
            {
                UVCExtensionMethod oDevice = new UVCExtensionMethod();
                if (!oDevice.Init())
                {
                    return strVersion;
                }
                if (!oDevice.bIsAnyDeviceExist())
                {
                    return strVersion;
                }
                strVersion = oDevice.GetUpdateVersion();
            }
            catch (Exception ex)
            {
                DebugView("ex:" + ex.Message);
                // Concatenation turns a null InnerException into an empty string, so this line
                // never throws for that reason.
                DebugView("exIn:" + ex.InnerException);
                LogFile("GetVersion occur error, " + ex.Message);
                strVersion = "";
            }

            DebugView(strVersion);
            return strVersion;
        }

        /// <summary>
        /// With no '|' in strTag, returns the first file in strBinSource whose path contains
        /// strBurnBin. Callers pass that same value. Otherwise each '|'-separated entry must have
        /// one '_' and then one '-'. For example, "A_07ca-0570" builds "07ca&amp;pid_0570", and
        /// when the device's lowercased display name contains it, the first file whose path
        /// contains "a_07ca-0570" is returned. Failures give "" and are logged.
        /// </summary>
        private string GetBinFileNameWithPnpID(string strTag)
        {
            string strRes = "";

            try
            {
                LogFile("GetBinFileNameWithPnpID : " + strTag);

                if (strTag.Contains("|"))
                {
                    LogFile("GetBinFileNameWithPnpID : multi file");

                    string[] strFileNameArray = strTag.Split('|');
                    if (strFileNameArray == null || strFileNameArray.Count() == 0)
                    {
                        throw new Exception("strFileNameArray == null");
                    }

                    UVCExtensionMethod myDevice = new UVCExtensionMethod();
                    if (!myDevice.Init())
                    {
                        throw new Exception("UVC init fail.");
                    }

                    if (!myDevice.bIsAnyDeviceExist())
                    {
                        throw new Exception("Not found any device.");
                    }

                    string strDisplayName = "";
                    // If GetDisplayName fails or returns a blank name, no exception is raised and
                    // the method returns "".
                    if (myDevice.GetDisplayName(out strDisplayName) && !String.IsNullOrWhiteSpace(strDisplayName))
                    {
                        LogFile("GetBinFileNameWithPnpID : Found device [" + (strDisplayName == null ? "" : strDisplayName) + "]");

                        foreach (var fileName in strFileNameArray)
                        {
                            try
                            {
                                string[] o_spilt1 = fileName.Split('_');

                                if (o_spilt1 == null || o_spilt1.Count() != 2 || o_spilt1[1] == null)
                                {
                                    continue;
                                }

                                string[] o_spilt2 = o_spilt1[1].Split('-');

                                if (o_spilt2 == null || o_spilt2.Count() != 2 || o_spilt2[0] == null || o_spilt2[1] == null)
                                {
                                    continue;
                                }

                                string checkString = o_spilt2[0] + "&pid_" + o_spilt2[1];
                                // "&pid_" alone has 5 characters, so the length test requires at
                                // least one character from the entry itself.
                                if (!String.IsNullOrWhiteSpace(checkString) && checkString.Length > 5)
                                {
                                    if (strDisplayName.ToLower().Contains(checkString.ToLower()))
                                    {
                                        IEnumerable<string> oBinFile = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(fileName.ToLower()));

                                        if (oBinFile == null)
                                        {
                                            continue;
                                        }

                                        // FirstOrDefault gives null when the device matches but no
                                        // file does. The loop still breaks, and callers treat null
                                        // as failure through IsNullOrWhiteSpace.
                                        strRes = oBinFile.FirstOrDefault();

                                        LogFile("GetBinFileNameWithPnpID : Found device Path [" + (strRes == null ? "" : strRes) + "]");
                                        break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // An error in one entry only skips to the next entry; it does not
                                // abort the search.
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    LogFile("GetBinFileNameWithPnpID : single file ");

                    IEnumerable<string> oBinFile = Directory.GetFiles(m_DLLInfo.strBinSource).Where(x => x.ToLower().Contains(m_DLLInfo.strBurnBin.ToLower()));

                    if (oBinFile.Count() <= 0)
                    {
                        throw new Exception("Error: Bin count == 0");
                    }

                    strRes = oBinFile.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DebugView(ex.Message);
                LogFile("GetBinFileNameWithPnpID occur error, " + ex.Message);
                strRes = "";
            }

            return strRes;
        }


        /// <summary>
        /// Either returns a FileInfo for an existing file or throws; callers rely on that and let
        /// their catch blocks handle the throw.
        /// </summary>
        private FileInfo GetFileInfo(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath))
            {
                throw new Exception("Path is null or empty.");
            }

            FileInfo oFileInfo = new FileInfo(strPath);
            if (oFileInfo == null)
            {
                throw new Exception("FileInfo is null.");
            }

            if (!oFileInfo.Exists)
            {
                throw new Exception("File is not exists.");
            }

            return oFileInfo;
        }

        /// <summary>
        /// GetProcessesByName expects a name without extension, so "Tool.exe" is searched as
        /// "Tool". The caller's own process is skipped by Id. A kill that throws, for example
        /// because the process has already ended, is reported to DebugView and the loop moves on.
        /// </summary>
        private void KillProcess(string ProcessName)
        {
            FileInfo oProcessFileInfo = new FileInfo(ProcessName);

            if (!String.IsNullOrEmpty(oProcessFileInfo.Extension))
            {
                ProcessName = oProcessFileInfo.Name.Replace(oProcessFileInfo.Extension, "");
            }

            Process CurrentProcess = Process.GetCurrentProcess();
            Process[] arrProcess = Process.GetProcessesByName(ProcessName);

            for (int i = 0; i < arrProcess.Length; i++)
            {
                try
                {
                    if (arrProcess[i].Id != CurrentProcess.Id)
                    {
                        arrProcess[i].Kill();
                    }
                }
                catch (System.Exception ex)
                {
                    DebugView("ProcessName :" + arrProcess[i].ProcessName + ", Error: " + ex.Message);
                    continue;
                }
            }
        }

        /// <summary>
        /// The Conditional attributes remove calls, including the evaluation of their arguments,
        /// unless DEBUG or TRACE is defined. Because the body is empty, calls have no effect either
        /// way.
        /// </summary>
        [Conditional("DEBUG")]
        [Conditional("TRACE")]
        private void DebugView(string strDebug, params object[] args)
        {
        }

        /// <summary>
        /// Starts the program without a shell or window, in its own folder, with only standard
        /// output redirected. Callers read that output to its end before waiting for exit. With
        /// bIsTest the process is logged but not started, and null is returned. A failing Start
        /// throws to the caller's catch.
        /// </summary>
        private Process CreateProcess(FileInfo oFileInfo, string strArguments, bool bIsTest = false)
        {
            Process oProcess = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    FileName = oFileInfo.FullName,
                    WorkingDirectory = oFileInfo.DirectoryName,
                    Arguments = strArguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };

            LogFile("CreateProcess [FileName]: " + oProcess.StartInfo.FileName);
            LogFile("CreateProcess [WorkingDirectory]: " + oProcess.StartInfo.WorkingDirectory);
            LogFile("CreateProcess [Arguments]: " + oProcess.StartInfo.Arguments);
            LogFile("CreateProcess [UseShellExecute]: " + oProcess.StartInfo.UseShellExecute);
            LogFile("CreateProcess [RedirectStandardOutput]: " + oProcess.StartInfo.RedirectStandardOutput);
            LogFile("CreateProcess [CreateNoWindow]: " + oProcess.StartInfo.CreateNoWindow);

            if (!bIsTest)
            {
                oProcess.Start();
            }
            else
            {
                return null;
            }

            return oProcess;
        }

        /// <summary>
        /// Reads verinfo.xml from the current directory. The result has bExist true only when the
        /// file loads, has a root element FWUPdate and contains at least one TestInfo child. A
        /// missing root yields a null node, whose use throws, and the catch then sets bExist to
        /// false. Absent attributes leave their fields at default values.
        /// </summary>
        private BurnTestInfo GetFWBurnTestInfo()
        {
            BurnTestInfo oBurnTestInfo = new BurnTestInfo();
            oBurnTestInfo.bExist = true;


            try
            {
                string strFileName = "verinfo.xml";

                if (!File.Exists(strFileName))
                {
                    throw new Exception("Can't find Version Info");
                }
                XmlReaderSettings o_setting = new XmlReaderSettings();
                o_setting.IgnoreComments = true;
                o_setting.IgnoreProcessingInstructions = true;
                o_setting.IgnoreWhitespace = true;
                XmlDocument o_xmlDocVer = new XmlDocument();
                using (XmlReader reader = XmlReader.Create(strFileName, o_setting))
                {
                    // Moves past the XML declaration and other non-content nodes so that Load
                    // starts at the root element.
                    reader.MoveToContent();
                    o_xmlDocVer.Load(reader);
                    XmlNode o_node = o_xmlDocVer.SelectSingleNode("FWUPdate");
                    XmlNodeList o_nodevertorlist = o_node.SelectNodes("TestInfo");
                    if (o_nodevertorlist.Count == 0)
                    {
                        oBurnTestInfo.bExist = false;
                        return oBurnTestInfo;
                    }
                    foreach (XmlNode o_TestINfo in o_nodevertorlist)
                    {
                        XmlAttribute o_TimesNode = o_TestINfo.Attributes["Times"];
                        if (o_TimesNode != null)
                        {
                            string str_TimesValue = o_TimesNode.Value;
                            // TryParse stores 0 on failure, which the clamp below then turns into
                            // 1.
                            int.TryParse(str_TimesValue, out oBurnTestInfo.nTimes);
                            if (oBurnTestInfo.nTimes <= 0)
                                oBurnTestInfo.nTimes = 1;
                        }
                        XmlAttribute o_DelaySecNode = o_TestINfo.Attributes["DelaySec"];
                        if (o_DelaySecNode != null)
                        {
                            string str_DelaySecValue = o_DelaySecNode.Value;
                            int.TryParse(str_DelaySecValue, out oBurnTestInfo.nDelaySec);
                        }
                        XmlAttribute o_NameNode = o_TestINfo.Attributes["Name"];
                        if (o_NameNode != null)
                        {
                            oBurnTestInfo.strDllName = o_NameNode.Value;
                        }
                        XmlAttribute o_LogNode = o_TestINfo.Attributes["Log"];
                        if (o_LogNode != null)
                        {
                            string str_LogValue = o_LogNode.Value;
                            bool.TryParse(str_LogValue, out oBurnTestInfo.bWriteLog);
                        }
                    }
                }
            }
            catch (Exception)
            {
                oBurnTestInfo.bExist = false;
            }

            return oBurnTestInfo;
        }

        /// <summary>
        /// Writes to Test_&lt;strDllName&gt;_EJ511.txt in the current directory, and only while
        /// bExist is true. A line carries a 12-hour time with no date, such as "3:07:45 PM: text".
        /// With bIsWriteLine false, the raw text is written with no time or newline. Errors are
        /// swallowed, so logging never fails a caller.
        /// </summary>
        private void LogFile(string strLog, bool bIsWriteLine = true)
        {
            try
            {
                if (m_BurnTestInfo.bExist)
                {
                    if (!File.Exists("Test_" + m_BurnTestInfo.strDllName + "_EJ511.txt"))
                    {
                        using (StreamWriter writer = new StreamWriter("Test_" + m_BurnTestInfo.strDllName + "_EJ511.txt"))
                        {
                            if (bIsWriteLine)
                            {
                                writer.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ": " + strLog);
                            }
                            else
                            {
                                writer.Write(strLog);
                            }
                        }
                    }
                    else
                    {
                        using (StreamWriter writer = File.AppendText("Test_" + m_BurnTestInfo.strDllName + "_EJ511.txt"))
                        {
                            if (bIsWriteLine)
                            {
                                writer.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ": " + strLog);
                            }
                            else
                            {
                                writer.Write(strLog);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// In write mode, overwrites Temp.txt in the current directory with the serial and a
        /// newline, and returns true. In read mode, puts the file's first line into strSerialNumber
        /// and returns true only if that line is non-blank. An empty file sets the reference to
        /// null, and a missing file leaves it unchanged. Errors are logged and return false.
        /// </summary>
        private bool ReadWriteSerilNumber(ref string strSerialNumber,bool bIsWirte)
        {
            bool bRes = false;
            // fixed name
            string strFileName = "Temp.txt";
            try
            {
                if (bIsWirte)
                {                   
                    using (StreamWriter writer = new StreamWriter(strFileName))
                    {
                        writer.WriteLine(strSerialNumber);
                        bRes = true;
                        LogFile("ReadWriteSerilNumber (" + (bIsWirte ? "Write" : "Read") + ") strSerialNumber=> " + strSerialNumber);
                    }
                }
                else
                {
                    if (File.Exists(strFileName))
                    {
                        using (StreamReader sr = new StreamReader(strFileName))
                        {
                            strSerialNumber = sr.ReadLine();
                            bRes = !string.IsNullOrWhiteSpace(strSerialNumber);
                            LogFile("ReadWriteSerilNumber (" + (bIsWirte ? "Write" : "Read") + ") strSerialNumber=> " + strSerialNumber);
                        }
                    }
                    else
                    {
                        bRes = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile("ReadWriteSerilNumber (" + (bIsWirte ? "Write" : "Read") + ") occur error, " + ex.Message);
                bRes = false;
            }

            return bRes;
        }
    }
}
