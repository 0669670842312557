/*
 * Holds the list of Campaign regions parsed from XML and a name-to-region dictionary for lookups,
 * with one static instance that callers store and fetch. Deserialize only fills CampaignList; the
 * dictionary starts empty and is built lazily by FindRegion or explicitly by
 * CreateRegionDictionary. Campaigns() returns null until Campaigns(config) has been called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
namespace BrilaRia{
	[XmlRoot("Campaigns")]
	public class CampaignConfiguration{
    
		//utilized singleton
		private static CampaignConfiguration _Campaigns;
		private Dictionary<string, Campaign> _CampaignDictionary;
		private List<Campaign> _Regions;
    
		public CampaignConfiguration(){
        
			_CampaignDictionary = new Dictionary<string, Campaign>();
		}
    
		[XmlArrayItem(Type=typeof(Campaign))]
		public List<Campaign> CampaignList{
			get{return _Regions;}
			set{_Regions = value;}
		}
    
		public static CampaignConfiguration Campaigns(){
        
			return _Campaigns;
		}

		public static void Campaigns(CampaignConfiguration campaignInfo){
			_Campaigns = campaignInfo;
		}

		public void InsertRegion(Campaign region){
			if(!_CampaignDictionary.ContainsKey(region.RegionName)){
				_Regions.Add(region);
				_CampaignDictionary.Add(region.RegionName, region);
			}
		}
    
		public Campaign FindRegion(string regionname){
        
			// The index is built only while it is empty, so call CreateRegionDictionary or
			// FindRegion before InsertRegion on a deserialized list, or the list's entries are
			// never indexed.
			if(_CampaignDictionary.Count == 0) { CreateRegionDictionary(); }
        
			return(_CampaignDictionary.ContainsKey(regionname) ? _CampaignDictionary[regionname] : null);
		}
  
		public void CreateRegionDictionary(){
        
			foreach(var region in _Regions){
				if(!_CampaignDictionary.ContainsKey(region.RegionName))
					_CampaignDictionary.Add(region.RegionName, region);
			}
		}
    
		public static CampaignConfiguration Deserialize(string campaignInfo){
        
			var xmlSerializer = new XmlSerializer(typeof(CampaignConfiguration));
			CampaignConfiguration campaignCountry;
			using (MemoryStream ms = new MemoryStream(campaignInfo.Length)){
            
				using(StreamWriter sw = new StreamWriter(ms)){
                
					sw.Write(campaignInfo);
					sw.Flush();
					// Rewinds the stream written above so the reader parses from the first byte;
					// the writer's default encoding is UTF-8.
					ms.Position = 0;
					using(XmlReader reader = XmlReader.Create(ms, new XmlReaderSettings{ DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })){
						campaignCountry = (CampaignConfiguration)xmlSerializer.Deserialize(reader);
					}
				}
			}
        
			return campaignCountry;
		}
	}
}
