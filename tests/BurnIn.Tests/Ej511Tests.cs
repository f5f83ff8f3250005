/*
 * Runs whole EJ511 burn-ins of FenveVio.dll entries against the simulated camera that RunFolder
 * sets up. It then checks the camera's files, Temp.txt, the progress reports and the test log.
 * Scripts written under RESOURCE/01 are swapped in through Ej511Tool's BurnExe or SerialExe, so
 * one step can fail or stay quiet. The folder lasts for the whole test, so a later Run sees files
 * left by an earlier one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace BurnIn.Tests
{
    public class Ej511Tests : RunFolder
    {
        const string Firmware = "RESOURCE/01/EJ511_FW.bin";

        [Fact]
        public void DeviceVersionComesFromUnit0AAndSwapsFirstTwoToolsOfGC570()
        {
            // The two images differ in content, so the camera's ej511.bin shows which entry burned
            // last.
            ResourceFile("01/First.bin", "first image");
            ResourceFile("01/Second.bin", "second image");
            WriteConfig("GC570",
                Tool("FenveVio.dll", Ej511Tool + " MainVersion=\"true\" Burn=\"true\" BurnBin=\"First\""),
                Tool("FenveVio.dll", Ej511Tool + " Burn=\"true\" BurnBin=\"Second\""));
            var oControll = new BurnInControll.BurnInControll();
            oControll.CallBackProgressbarPersent = nPersent => { };

            Assert.True(oControll.Init());
            // Only the first entry has MainVersion, and the version is read from the unit_0A file
            // that RunFolder writes into the camera.
            Assert.Equal("1.0.0.23", oControll.GetDeviceVersion());
            Assert.True(oControll.BurnInStart());
            // Swapped, the second entry burns first, so the first entry's image is what stays.
            Assert.Equal("first image", ReadCameraFile("ej511.bin"));
        }

        [Fact]
        public void BurnInStartBurnsFirmwareAndSerial()
        {
            CameraFile("serial", "AB12CD34EF5678");
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool + " Duration=\"20\" Burn=\"true\" SerialBurn=\"true\" BurnBin=\"EJ511_FW\""));
            var listProgress = new List<int>();
            var oControll = new BurnInControll.BurnInControll();
            // Reports are collected under a lock. The checks below need more than one report, in
            // non-decreasing order, ending above the first and at most 100.
            oControll.CallBackProgressbarPersent = nPersent => { lock (listProgress) listProgress.Add(nPersent); };

            Assert.True(oControll.Init());
            Assert.True(oControll.BurnInStart());

            Assert.Equal(File.ReadAllBytes(Firmware), File.ReadAllBytes(Path.Combine(Camera, "ej511.bin")));
            Assert.Equal("AB12CD34EF5678", ReadCameraFile("serial"));
            Assert.False(File.Exists("RESOURCE/01/Device.cfg"));
            Assert.True(listProgress.Count > 1);
            Assert.Equal(listProgress.OrderBy(nPersent => nPersent), listProgress);
            Assert.True(listProgress.Last() > listProgress.First() && listProgress.Last() <= 100);
            Assert.True(oControll.GetProgressValue() <= 100);
        }

        [Fact]
        public void SerialRules()
        {
            // When GSER gives nothing, this tool hands only SER on to the stand-in.
            ResourceFile("01/QuietMisc", "#!/bin/sh\n[ \"$1\" = SER ] && exec ./P2pdRomMisc \"$@\"\nexit 0\n");

            // An erased camera gets 14 random digits.
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool + " SerialBurn=\"true\""));
            Assert.True(Run());
            Assert.Matches("^[0-9]{14}$", ReadCameraFile("serial"));

            // A valid serial from GSER overwrites the one kept in Temp.txt.
            CameraFile("serial", "AB12CD34EF5678");
            File.WriteAllText("Temp.txt", "OLD0000000000\n");
            Assert.True(Run());
            Assert.Equal("AB12CD34EF5678", File.ReadAllLines("Temp.txt")[0]);

            // With nothing from GSER, the serial kept in Temp.txt is burned.
            File.WriteAllText("Temp.txt", "KEPT000000001\n");
            // SerialExe now names QuietMisc, whereas the two runs above used P2pdRomMisc.
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool.Replace("P2pdRomMisc", "QuietMisc") + " SerialBurn=\"true\""));
            Assert.True(Run());
            // Temp.txt was just rewritten, so the burned value comes from it and not from the
            // AB12CD34EF5678 serial still in the camera.
            Assert.Equal("KEPT000000001", ReadCameraFile("serial"));
        }

        [Fact]
        public void BurnBinListBurnsTheImageOfTheCamerasPnpId()
        {
            // The camera's name holds pid_1570, unlike the pid_0570 that RunFolder writes.
            CameraFile("name", @"\\?\usb#vid_07ca&pid_1570&mi_00#6&2b1f3c&0&0000#{e5323777-f976-4f5b-9b55-b94699c46e44}\global");
            ResourceFile("01/Cam_07ca-0570.bin", "image for 0570");
            ResourceFile("01/Cam_07ca-1570.bin", "image for 1570");
            // BurnBin lists two images separated by |. Cam_07ca-1570 is the one that matches the
            // camera's vid and pid.
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool + " Burn=\"true\" BurnBin=\"Cam_07ca-0570|Cam_07ca-1570\""));

            Assert.True(Run());
            Assert.Equal("image for 1570", ReadCameraFile("ej511.bin"));
            // The chosen pid also selects Device_1570.cfg, and its content ends up in Device.cfg.
            Assert.Equal(File.ReadAllText("RESOURCE/01/Device_1570.cfg"), File.ReadAllText("RESOURCE/01/Device.cfg"));
        }

        [Fact]
        public void FailedBurnOrMissingCameraEndsTheRunFalse()
        {
            // FailingProgram prints Erase Fail and exits 0, so the failure has to be seen from the
            // output.
            ResourceFile("01/FailingProgram", "#!/bin/sh\necho \"Erase Fail\"\n");
            WriteConfig("GC580",
                Tool("FenveVio.dll", Ej511Tool.Replace("P2pdRomProgram", "FailingProgram") + " Burn=\"true\" BurnBin=\"EJ511_FW\""),
                Tool("FenveVio.dll", Ej511Tool + " Burn=\"true\" BurnBin=\"EJ511_FW\""));
            Assert.False(Run());
            // The second entry would succeed, so the missing ej511.bin shows the run stopped at
            // the first failure.
            Assert.False(File.Exists(Path.Combine(Camera, "ej511.bin")));

            File.Delete(Path.Combine(Camera, "name"));
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool + " Burn=\"true\" BurnBin=\"EJ511_FW\""));
            Assert.False(Run());
            Assert.False(File.Exists(Path.Combine(Camera, "ej511.bin")));
        }

        [Fact]
        public void FailedSerialBurnRunsRecoveryBatch()
        {
            ResourceFile("01/FailingMisc", "#!/bin/sh\n[ \"$1\" = SER ] && echo \"Burn Fail\" || exec ./P2pdRomMisc \"$@\"\n");
            CameraFile("serial", "AB12CD34EF5678");
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool.Replace("P2pdRomMisc", "FailingMisc") + " SerialBurn=\"true\" BurnBin=\"EJ511_FW\""));

            // The run still succeeds because the recovery batch succeeds. The camera's recovery
            // file holds the program, image, config and serial tool, in that order.
            Assert.True(Run());
            string[] arrRecovery = File.ReadAllLines(Path.Combine(Camera, "recovery"));
            Assert.Equal(4, arrRecovery.Length);
            Assert.Equal("P2pdRomProgram", arrRecovery[0]);
            Assert.Equal("EJ511_FW.bin", arrRecovery[1]);
            Assert.Equal("Device.cfg", arrRecovery[2]);
            Assert.Equal("FailingMisc", arrRecovery[3]);
            Assert.False(File.Exists("RESOURCE/01/Device.cfg"));

            // A recovery batch that fails ends the run false.
            ResourceFile("01/BatchTool", "#!/bin/sh\nexit 1\n");
            Assert.False(Run());
        }

        [Fact]
        public void BurnWithoutPassLineFallsBackToItsLog()
        {
            // SerialBurn is off, so only the burn step runs. LoggingProgram prints nothing to its
            // output and leaves the result to its log.
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool.Replace("P2pdRomProgram", "LoggingProgram") + " Burn=\"true\" BurnBin=\"EJ511_FW\""));

            // The log must be newer than the tool's start; the tail check wants "Burn Pass" 14
            // characters before its end.
            ResourceFile("01/LoggingProgram", "#!/bin/sh\nsleep 0.2\nmkdir -p Log_P2pdRomProgram\nprintf 'Write flash\\nBurn Pass\\nEnd\\n' > Log_P2pdRomProgram/first.log\n");
            // The log ends with Burn Pass, newline, End, newline, which is 9 + 1 + 3 + 1 = 14
            // characters.
            Assert.True(Run());

            // This script has no mkdir because the first run left Log_P2pdRomProgram behind.
            // first.log still says Burn Pass but predates this run, so only second.log with Burn
            // Stop counts.
            ResourceFile("01/LoggingProgram", "#!/bin/sh\nsleep 0.2\nprintf 'Write flash\\nBurn Stop\\nEnd\\n' > Log_P2pdRomProgram/second.log\n");
            Assert.False(Run());
        }

        [Fact]
        public void TestInfoWritesTheEj511TestLog()
        {
            // Set before WriteConfig, which appends TestInfo after BurnInConfig. The Name Station1
            // gives the log file name Test_Station1_EJ511.txt.
            TestInfo = "<TestInfo Name=\"Station1\" Times=\"1\" />";
            WriteConfig("GC580", Tool("FenveVio.dll", Ej511Tool + " Burn=\"true\" BurnBin=\"EJ511_FW\""));

            Assert.True(Run());
            Assert.Contains("StartBurn Finished. Result: Success", File.ReadAllText("Test_Station1_EJ511.txt"));
        }
    }
}
