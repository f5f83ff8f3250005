/*
 * Checks how verinfo.xml in the test's run folder becomes the burn-in setup, both through
 * BurnInControll.Init and directly through ConfigReader. Each test writes its own config with
 * WriteConfig before reading it, because a fresh folder holds no verinfo.xml until then.
 */
using System;
using System.IO;
using BurnInControll.Tool;
using Xunit;

namespace BurnIn.Tests
{
    public class ConfigTests : RunFolder
    {
        [Fact]
        public void InitDropsToolWithMissingFileAndReadsUpdateVersion()
        {
            // Missing.dll is not in the build folder, so Init must drop that entry and keep the
            // FenveVio.dll one.
            WriteConfig("GC570", Tool("FenveVio.dll", "Burn=\"true\""), Tool("Missing.dll", "Burn=\"true\""));
            var oControll = new BurnInControll.BurnInControll();

            // Without a MainVersion tool Init loads every listed plug-in, so a kept missing file
            // would throw here.
            Assert.True(oControll.Init());
            Assert.Equal("2.0.1", oControll.GetUpdateVersion());
            // Empty because no entry sets MainVersion to true.
            Assert.Equal("", oControll.GetDeviceVersion());
        }

        [Fact]
        public void InitFailsWithoutBurnToolAndThrowsWithoutConfig()
        {
            // Nothing has written verinfo.xml yet, so Init throws rather than returning false.
            Assert.ThrowsAny<Exception>(() => new BurnInControll.BurnInControll().Init());

            WriteConfig("GC570");
            Assert.False(new BurnInControll.BurnInControll().Init());
        }

        [Fact]
        public void AttributeThatDoesNotParseKeepsDefault()
        {
            // The second entry's values do not parse: "thirty" gives 0, and "yes" and "1" give
            // false. "True" in the first entry parses the same as "true".
            WriteConfig("GC570",
                Tool("FenveVio.dll", "Duration=\"30\" Burn=\"true\" SerialBurn=\"True\" MainVersion=\"false\" BurnExe=\"P2pdRomProgram\""),
                Tool("BrimeLin.dll", "Duration=\"thirty\" Burn=\"yes\" SerialBurn=\"1\""));

            BurnInStruct oConfig = new ConfigReader().GetUpdateConfig();

            Assert.Equal("GC570", oConfig.strDevice);
            Assert.Equal(2, oConfig.UpdateList.Count);
            Assert.Equal(30, oConfig.UpdateList[0].nDurationSec);
            Assert.True(oConfig.UpdateList[0].bIsNeedBurn);
            Assert.True(oConfig.UpdateList[0].bIsSerialBurn);
            Assert.Equal("P2pdRomProgram", oConfig.UpdateList[0].strBurnExe);
            Assert.Equal(0, oConfig.UpdateList[1].nDurationSec);
            Assert.False(oConfig.UpdateList[1].bIsNeedBurn);
            Assert.False(oConfig.UpdateList[1].bIsSerialBurn);
            Assert.Null(oConfig.UpdateList[1].strBurnExe);
        }
    }
}
