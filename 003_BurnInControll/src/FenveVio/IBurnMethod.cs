/*
 * Defines the contract each tool DLL implements; the controller creates the implementation by name
 * and drives it through these calls.
 */
namespace FenveVio
{
	public struct BurnToolInfo
	{
		public int nDurationSec;
		public string strDllName;
		public bool bIsVersionTool;
		public bool bIsNeedBurn;
		public bool bIsSerialBurn;
		public string strSerialNumber;
		public string strBinSource;
		public string strBurnExe;
		public string strBurnBin;
		public string strSerialExe;
		public string strSerialConfig;
	}

	/// <summary>
	/// Each int result is cast to this, and the controller lets only SUCCESS continue the sequence.
	/// </summary>
	public enum BurnInState
	{
		FAIL = -1,
		UNKNOWN = 0,
		SUCCESS = 1
	}

	public interface IBurnMethod
	{
		/// <summary>
		/// Read from the polling thread and treated as percent done, from 0 to 100.
		/// </summary>
		double nProcessPersent { get; }
		int StartBurn();
		int BurnFailCover();
		int BurnSerialNumber();
		int BurnSerialNumberFailCover();
		string GetVersion();
		int Init(BurnToolInfo oInfo);
	}


}
