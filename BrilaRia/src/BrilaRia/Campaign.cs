/*
 * Holds one campaign region's setup as plain strings, string lists and two floats, each behind a
 * get/set property with no checks. The public parameterless constructor and public properties let
 * XmlSerializer build instances from a Campaigns document, where CampaignConfiguration reads them
 * into its CampaignList and keys them by RegionName.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
namespace BrilaRia{
	public class Campaign{
		private string _RegionName;
		private string _Difficulty;
		private string _StartingAdvantage;
		private string _InitialLaunchFacility;
		private string _SecondaryLaunchFacility;
		private string _Abbreviation;
		private List<string> _PrimaryContractors;
		private string _NavSystem;
		private List<string> _Rockets;    
		private string _Module;
		private string _FlagName;
		private string _HQ;
		private float _HQLatitude;
		private float _HQLongitude;

		/// <summary>
		/// Fields keep their defaults until a setter runs, so the strings and both lists stay null,
		/// not empty, when the XML omits them.
		/// </summary>
		public Campaign(){}

		/// <summary>
		/// CampaignConfiguration uses this value as a dictionary key, so it must be non-null, and a
		/// second region with the same name is skipped there.
		/// </summary>
		public string RegionName{
			set {_RegionName = value;}
			get {return _RegionName;}
		}

		public string Difficulty {
			set {_Difficulty = value;}
			get {return _Difficulty;}
		}

		public string StartingAdvantage{
			set { _StartingAdvantage = value; }
			get { return _StartingAdvantage; }
		}	

		public string InitialLaunchFacility{
			set {_InitialLaunchFacility = value;}
			get {return _InitialLaunchFacility;}
		}

		public string SecondaryLaunchFacility{
			set {_SecondaryLaunchFacility = value;}
			get {return _SecondaryLaunchFacility;}
		}

		public string Abbreviation{
			set { _Abbreviation = value; }
			get { return _Abbreviation; }
		}	

		public List<string> PrimaryContractors{
			set { _PrimaryContractors = value; }
			get { return _PrimaryContractors; }
		}	

		public string NavSystem{
			set { _NavSystem = value; }
			get { return _NavSystem; }
		}
		[XmlArrayItem(Type=typeof(string))]
		public List<string> Rockets{
			set { _Rockets = value; }
			get { return _Rockets; }
		}	

		public string Module{
			set { _Module = value; }
			get { return _Module; }
		}	

		public string FlagName{
			set { _FlagName = value; }
			get { return _FlagName; }
		}	

		public string HQ{
			set { _HQ = value; }
			get { return _HQ; }
		}
		public float HQLatitude {
			get => _HQLatitude;
			set => _HQLatitude = value;
		}
		public float HQLongitude {
			get => _HQLongitude;
			set => _HQLongitude = value;
		}
	}
}
