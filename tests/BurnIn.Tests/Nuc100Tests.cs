/*
 * Runs whole NUC100 burn-ins through BrimeLin.dll against the simulated camera. It checks the
 * burned image, unit_0B afterwards, the reported version, failures and the test log. Nuc100Tool
 * points every entry at RESOURCE/02, with ISPTool burning NUC100_FW.
 */
using System;
using System.IO;
using Xunit;

namespace BurnIn.Tests
{
    public class Nuc100Tests : RunFolder
    {
        const string Nuc100Tool = "SourceFolder=\"RESOURCE/02\" BurnExe=\"ISPTool\" BurnBin=\"NUC100_FW\"";
        /// <summary>
        /// The firmware is burned from a copy in this folder under CommonApplicationData, and the
        /// folder must be gone once the run ends.
        /// </summary>
        static readonly string StagedFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BurnInTool");

        [Fact]
        public void BurnInStartBurnsFirmwareFromStagedCopy()
        {
            WriteConfig("GC580", Tool("BrimeLin.dll", Nuc100Tool + " Burn=\"true\""));

            Assert.True(Run());
            Assert.Equal(File.ReadAllBytes("RESOURCE/02/NUC100_FW.bin"), File.ReadAllBytes(Path.Combine(Camera, "nuc100.bin")));
            Assert.False(Directory.Exists(StagedFolder));
        }

        [Fact]
        public void LedGoesBackAfterBurnUnlessGC570()
        {
            WriteConfig("GC580", Tool("BrimeLin.dll", Nuc100Tool + " Burn=\"true\""));
            Assert.True(Run());
            // After a GC580 burn, unit_0B holds 01 F2 00 00, while the GC570 run below ends at 01
            // F1 00 00.
            Assert.Equal("01 F2 00 00", ReadCameraFile("unit_0B"));

            // unit_0B is reset first so the GC570 result cannot carry over from the run above.
            CameraFile("unit_0B", "01 00 00 00");
            WriteConfig("GC570", Tool("BrimeLin.dll", Nuc100Tool + " Burn=\"true\""));
            Assert.True(Run());
            Assert.Equal("01 F1 00 00", ReadCameraFile("unit_0B"));
        }

        [Fact]
        public void DeviceVersionIsTheNumberTheMcuReports()
        {
            CameraFile("nuc100_version", "1203");
            WriteConfig("GC580", Tool("BrimeLin.dll", Nuc100Tool + " MainVersion=\"true\""));
            var oControll = new BurnInControll.BurnInControll();

            Assert.True(oControll.Init());
            // The version is the number in the nuc100_version file, exactly as written.
            Assert.Equal("1203", oControll.GetDeviceVersion());
        }

        [Fact]
        public void FailedBurnOrMissingCameraEndsTheRunFalse()
        {
            // FailingISP prints Program fail and exits 0, so Run must see the failure from the
            // output.
            ResourceFile("02/FailingISP", "#!/bin/sh\necho \"Program fail\"\n");
            WriteConfig("GC570", Tool("BrimeLin.dll", Nuc100Tool.Replace("ISPTool", "FailingISP") + " Burn=\"true\""));
            Assert.False(Run());

            File.Delete(Path.Combine(Camera, "name"));
            WriteConfig("GC570", Tool("BrimeLin.dll", Nuc100Tool + " Burn=\"true\""));
            Assert.False(Run());
            // Without the name file the run stops before nuc100.bin is written.
            Assert.False(File.Exists(Path.Combine(Camera, "nuc100.bin")));
        }

        [Fact]
        public void TestInfoWritesTheNuc100TestLog()
        {
            TestInfo = "<TestInfo Name=\"Station1\" Times=\"1\" />";
            WriteConfig("GC570", Tool("BrimeLin.dll", Nuc100Tool + " Burn=\"true\""));

            Assert.True(Run());
            Assert.Contains("Finished. Result:Success", File.ReadAllText("Test_Station1_NUC100.txt"));
        }
    }
}
