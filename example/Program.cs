using System;

namespace BurnInExample
{
    /// <summary>
    /// Plays the part of a burn-in station's window: one whole burn-in through BurnInControll, in
    /// the current folder, which holds verinfo.xml, the plug-ins and RESOURCE.
    /// </summary>
    class Program
    {
        static int Main()
        {
            var oControll = new BurnInControll.BurnInControll();
            oControll.CallBackProgressbarPersent = nPersent => Console.WriteLine("Progress: " + nPersent + "%");

            if (!oControll.Init())
            {
                Console.WriteLine("Init failed: verinfo.xml lists no BurnTool whose plug-in file exists.");
                return 1;
            }
            Console.WriteLine("Update version: " + oControll.GetUpdateVersion());
            Console.WriteLine("Device version: " + oControll.GetDeviceVersion());

            bool bResult = oControll.BurnInStart();
            Console.WriteLine(bResult ? "Success" : "Fail");
            return bResult ? 0 : 1;
        }
    }
}
