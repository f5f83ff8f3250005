/*
 * Reads verinfo.xml from the working directory into a BurnInStruct. It takes the version and
 * device attributes of FWUPdate/BurnInConfig and builds one BurnToolInfo per BurnTool child.
 * Missing nodes, missing attributes and unparseable values are tolerated and leave empty strings,
 * zero or false, while a missing file throws.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using FenveVio;

namespace BurnInControll.Tool
{
	public class ConfigReader
	{	
		BurnInStruct oBurnInStruct = new BurnInStruct();

		public BurnInStruct GetUpdateConfig()
		{
			// Starts from a fresh struct on each call, so values from an earlier read never carry
			// over.
			oBurnInStruct = new BurnInStruct();
			XmlReaderSettings oXmlReaderSettings = new XmlReaderSettings();
			oXmlReaderSettings.IgnoreComments = true;
			oXmlReaderSettings.IgnoreProcessingInstructions = true;
			oXmlReaderSettings.IgnoreWhitespace = true;
			XmlDocument oXmlDocument = new XmlDocument();

			string strFilePath = "verinfo.xml";
			if (!File.Exists(strFilePath))
			{
				throw new Exception("Can't find Info.txt");
			}

			// Comments, processing instructions and whitespace-only text are skipped, and
			// MoveToContent puts the reader on the root element before loading.
			using (XmlReader reader = XmlReader.Create(strFilePath, oXmlReaderSettings))
			{
				reader.MoveToContent();
				oXmlDocument.Load(reader);
				// Node is null when the root is not FWUPdate; each helper then hits a null
				// reference, catches it and returns its default.
				XmlNode Node = oXmlDocument.SelectSingleNode("FWUPdate");
                oBurnInStruct.strUpdateVersion = GetConfigVersion(Node?.SelectSingleNode("BurnInConfig"));
				oBurnInStruct.strDevice = GetConfigDevice(Node?.SelectSingleNode("BurnInConfig"));
                oBurnInStruct.UpdateList = GetBurnToolInfo(Node?.SelectSingleNode("BurnInConfig"));
			}

			return oBurnInStruct;
		}

		private string GetConfigVersion(XmlNode ElementNode)
		{
			string strVersion = "";
			try
			{
				// Also throws when the attribute is absent, because the indexer yields null; both
				// cases return an empty string.
				strVersion = ElementNode.Attributes["version"].Value;
			}
			catch (Exception)
			{
			}
			return strVersion;
		}

		private string GetConfigDevice(XmlNode ElementNode)
		{
			string strDevice = "";
			try
			{
				strDevice = ElementNode.Attributes["device"].Value;
			}
			catch (Exception)
			{
			}
			return strDevice;
		}

		private List<BurnToolInfo> GetBurnToolInfo(XmlNode ElementNode)
		{
			List<BurnToolInfo> ListBurnToolInfo = new List<BurnToolInfo>();
			try
			{
				XmlNodeList BurnToolNodeList = ElementNode.SelectNodes("BurnTool");
				foreach (XmlNode Node in BurnToolNodeList)
				{
					if (Node != null)
					{
						BurnToolInfo oBurnToolInfo = new BurnToolInfo();
						try
						{
							XmlAttribute oNameAttribute = Node.Attributes["Name"];
							if (oNameAttribute != null)
							{
								oBurnToolInfo.strDllName = oNameAttribute.Value;
							}
							
							XmlAttribute oDurationAttribute = Node.Attributes["Duration"];
							// A non-numeric Duration leaves nDurationSec at 0, so that tool adds
							// nothing to the progress bar.
							int nDurationSec = 0;
							if (oDurationAttribute != null)
							{
								if (int.TryParse(oDurationAttribute.Value, out nDurationSec))
								{
									oBurnToolInfo.nDurationSec = nDurationSec;
								}
							}	

							XmlAttribute oSerialNumberAttr = Node.Attributes["SerialNumber"];
							if (oSerialNumberAttr != null)
							{
								oBurnToolInfo.strSerialNumber = oSerialNumberAttr.Value;
							}


							XmlAttribute oSerialBurnAttr = Node.Attributes["SerialBurn"];
							bool bIsSerialBurn = false;
							if (oSerialBurnAttr != null)
							{
								// bool.TryParse accepts "true" or "false" in any letter case;
								// other text leaves the flag false.
								if (bool.TryParse(oSerialBurnAttr.Value, out bIsSerialBurn))
								{
									oBurnToolInfo.bIsSerialBurn = bIsSerialBurn;
								}
							}						
						
							XmlAttribute oMainVersionAttr = Node.Attributes["MainVersion"];
							bool bIsVersionTool = false;
							if (oMainVersionAttr != null)
							{
								if (bool.TryParse(oMainVersionAttr.Value, out bIsVersionTool))
								{
									oBurnToolInfo.bIsVersionTool = bIsVersionTool;
								}
							}

							XmlAttribute oBurnAttribute = Node.Attributes["Burn"];
							bool bIsNeedBurn = false;
							if (oBurnAttribute != null)
							{
								if (bool.TryParse(oBurnAttribute.Value, out bIsNeedBurn))
								{
									oBurnToolInfo.bIsNeedBurn = bIsNeedBurn;
								}
							}
							
							XmlAttribute oBurnExeAttribute = Node.Attributes["BurnExe"];
							if (oBurnExeAttribute != null)
							{
								oBurnToolInfo.strBurnExe = oBurnExeAttribute.Value;
							}
							
							XmlAttribute oBurnBinAttribute = Node.Attributes["BurnBin"];
							if (oBurnBinAttribute != null)
							{
								oBurnToolInfo.strBurnBin = oBurnBinAttribute.Value;
							}							

							XmlAttribute oSerialExeAttribute = Node.Attributes["SerialExe"];
							if (oSerialExeAttribute != null)
							{
								oBurnToolInfo.strSerialExe = oSerialExeAttribute.Value;
							}

							XmlAttribute oSerialConfigAttribute = Node.Attributes["SerialConfig"];
							if (oSerialConfigAttribute != null)
							{
								oBurnToolInfo.strSerialConfig = oSerialConfigAttribute.Value;
							}

							XmlAttribute oBinSourceAttribute = Node.Attributes["SourceFolder"];
							if (oBinSourceAttribute != null)
							{
								oBurnToolInfo.strBinSource = oBinSourceAttribute.Value;
							}
						}
						catch (Exception)
						{
						}
						// An entry is kept even if reading its attributes threw, as long as its
						// DLL path exists. A missing Name leaves the path null, so that entry is
						// dropped.
						if (File.Exists(oBurnToolInfo.strDllName))
						{
							ListBurnToolInfo.Add(oBurnToolInfo);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			// Never null, and empty when BurnInConfig is missing, since SelectNodes on a null node
			// is caught.
			return ListBurnToolInfo;
		}
	}
}
