/*
 * Runs a configured sequence of burning tools, each loaded from a DLL, and reports overall
 * progress. Init must run first to read the configuration and compute the duration total.
 * BurnInStart then runs the tools in order and stops at the first one that does not end in
 * SUCCESS. For each tool it starts a poller through UpdateProcessBar, and the shared bIsFinished
 * flag tells that poller when to take its last reading.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using FenveVio;
using BurnInControll.Tool;

namespace BurnInControll
{
	public delegate void OnGettingProgressPersentHandler(int nPersent);

	public class BurnInControll
	{
		public OnGettingProgressPersentHandler CallBackProgressbarPersent;
		double dProgressValue;
		ConfigReader oConfigReader = new ConfigReader();
		/// <summary>
		/// Holds the sum of all tools' Duration values, so each tool's share of the bar is
		/// proportional to its duration.
		/// </summary>
		double m_dDenominator = 1;
		string strUpdateVersion;
		string strDevice;
		List<BurnToolInfo> ListBurnToolInfo;
		BurnInStruct oBurnInStruct;
		Thread thProcessValueThread;
		bool bIsFinished;

		public bool Init()
		{            
			oBurnInStruct = oConfigReader.GetUpdateConfig();

			// ConfigReader always returns a list, so this fails when no BurnTool entry survived
			// parsing.
			if (oBurnInStruct.UpdateList != null && oBurnInStruct.UpdateList.Count <= 0)
			{
				return false;
			}

			strUpdateVersion = oBurnInStruct.strUpdateVersion;
			strDevice = oBurnInStruct.strDevice;
			ListBurnToolInfo = oBurnInStruct.UpdateList;
			dProgressValue = 0;
			m_dDenominator = GetScalDenominator();

			string strDeviceVersion = GetDeviceVersion();
			// For the listed device and device versions, the first two tools swap places, so the
			// second configured tool runs first.
			if (strDevice == "GC570")
			{
				if (strDeviceVersion == "1.0.0.23" ||
					strDeviceVersion == "0.0.0.22" ||
					strDeviceVersion == "0.0.0.21" ||
					strDeviceVersion == "0.0.0.19" ||
					strDeviceVersion == "0.0.0.18")
				{
					if (ListBurnToolInfo.Count > 1)
					{
						BurnToolInfo oTemp = ListBurnToolInfo[0];
						ListBurnToolInfo[0] = ListBurnToolInfo[1];
						ListBurnToolInfo[1] = oTemp;
					}
				}
			}
			return true;
		}

		public int GetProgressValue()
		{
			// Truncates the value and clamps it at 100 in case the accumulated shares go past it.
			if ((int)dProgressValue < 100)
			{
				return (int)dProgressValue;
			}
			else
			{
				return 100;
			}
		}

		public string GetDeviceVersion()
		{
			string strVersion = "";
			if (oBurnInStruct.UpdateList == null || oBurnInStruct.UpdateList.Count == 0)
			{
				return strVersion;
			}

			// Each DLL is loaded and instantiated, but only the first entry flagged MainVersion is
			// initialised and asked for its version; with none flagged, the result is empty.
			foreach (var Info in oBurnInStruct.UpdateList)
			{
				Assembly assemb = Assembly.LoadFrom(Info.strDllName);
				IBurnMethod oIBurnMethod = (IBurnMethod)assemb.CreateInstance("FenveVio.BurnIn");

				if (Info.bIsVersionTool)
				{
					oIBurnMethod.Init(Info);
					strVersion = oIBurnMethod.GetVersion();
					break;
				}
			}
			return strVersion;
		}

		public string GetUpdateVersion()
		{
			string strVersion = "";
			if (oBurnInStruct.UpdateList == null || oBurnInStruct.UpdateList.Count == 0)
			{
				return strVersion;
			}

			strVersion = oBurnInStruct.strUpdateVersion;

			return strVersion;
		}		

		public bool BurnInStart()
		{  
			dProgressValue = 0;
			if (oBurnInStruct.UpdateList == null || oBurnInStruct.UpdateList.Count == 0)
			{
				return false;
			}
			
			foreach (var Info in oBurnInStruct.UpdateList)
			{
				Assembly assemb = Assembly.LoadFrom(Info.strDllName);
                IBurnMethod oIBurnMethod = (IBurnMethod)assemb.CreateInstance("FenveVio.BurnIn");
				BurnInState burnInState = (BurnInState)oIBurnMethod.Init(Info);
				
				UpdateProcessBar(oIBurnMethod, Info);

				// A tool with neither Burn nor SerialBurn set is judged by its Init result alone.
				// A failed burn gets BurnFailCover, and that result then gates the serial step.
				if (Info.bIsNeedBurn && burnInState != BurnInState.FAIL)
				{
					burnInState = (BurnInState)oIBurnMethod.StartBurn();
				}

				if (Info.bIsNeedBurn && burnInState == BurnInState.FAIL)
				{
					burnInState = (BurnInState)oIBurnMethod.BurnFailCover();
				}

				if (Info.bIsSerialBurn && burnInState != BurnInState.FAIL)
				{
					burnInState = (BurnInState)oIBurnMethod.BurnSerialNumber();
				}

				if (Info.bIsSerialBurn && burnInState == BurnInState.FAIL)
				{	
					burnInState = (BurnInState)oIBurnMethod.BurnSerialNumberFailCover();
				}									

				// UNKNOWN counts as failure and ends the run. SUCCESS also signals the poller to
				// make its final reading.
				if (burnInState == BurnInState.SUCCESS)
				{		
					bIsFinished = true;
				}
				else
				{
					bIsFinished = false;
					break;
				}
				// Gives the poller one 50 ms cycle to take that last reading before the next
				// tool's UpdateProcessBar would abort it.
				Thread.Sleep(50);
			}
			if (thProcessValueThread != null && thProcessValueThread.IsAlive)
			{
				thProcessValueThread.Abort();
			}				
			return bIsFinished;
		}

		void UpdateProcessBar(IBurnMethod IBurn, BurnToolInfo Info)
		{
			if (thProcessValueThread != null && thProcessValueThread.IsAlive)
			{
				thProcessValueThread.Abort();
			}
			// Reset before the new thread starts so it does not exit at once. Setting it true in
			// BurnInStart is what ends this tool's loop, after one more poll.
			bIsFinished = false;

			thProcessValueThread = new Thread(() =>
			{
				double dProcessValueTotalTmp = 0;
				bool bIsLastPoll = false;

				// The poll after bIsFinished is set still runs, so the tool's final change counts.
				while (!bIsLastPoll)
				{
					bIsLastPoll = bIsFinished;
					// Adds only the change since the last poll, weighted by duration. With
					// durations 30 and 70, the first tool reaching 100 adds 30 and the second
					// reaching 50 adds 35, giving 65.
					dProgressValue += (IBurn.nProcessPersent - dProcessValueTotalTmp) * Info.nDurationSec / m_dDenominator;
					if (dProcessValueTotalTmp != IBurn.nProcessPersent)
					{
						CallBackProgressbarPersent(GetProgressValue());
					}
					dProcessValueTotalTmp = IBurn.nProcessPersent;
					Thread.Sleep(50);
				}

			});
			thProcessValueThread.SetApartmentState(ApartmentState.STA);
			thProcessValueThread.Start();
			
		}

		double GetScalDenominator()
		{
			if (oBurnInStruct.UpdateList == null || oBurnInStruct.UpdateList.Count == 0)
			{
				return 1;
			}
			double dDuration = 0;
			foreach (var Info in oBurnInStruct.UpdateList)
			{
				dDuration += Info.nDurationSec;
			}
			// Falls back to 1 so the progress formula never divides by zero.
			if (dDuration <= 0)
			{
				return 1;
			}
			else
			{
				return dDuration;
			}
		}
	}
}
