/*
 * Holds what ConfigReader reads: update version, device name and tool entries in file order.
 */
using System.Collections.Generic;
using FenveVio;

namespace BurnInControll.Tool
{
	public struct BurnInStruct
	{
		public string strUpdateVersion;
		public string strDevice;
		public List<BurnToolInfo> UpdateList;
	}
}
