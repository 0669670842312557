using System.Collections.Generic;
using System;

namespace BrilaRia
{
	public class Upgrade
	{
		public string UpgradeId;
		public string TimeStamp;
		public int Level;
		public string SpaceObjectReference;
		/// <summary>
		/// Maps each requirement kind to its threshold as a string; CheckIfRequirementsSatified
		/// parses only the Credits entries.
		/// </summary>
		public SerializableDictionary<RequirementType, string> Requirements;
		public bool RewardIsAction;
		public Enumerations.Action RewardAction;
		public double RewardValue;

		public enum RequirementType
		{
			RnD = 0,
			Credits = 1,
			Level = 2,
			Experience = 3,
			Time = 4
		}

		public enum RewardType
		{
			ProduceProduct = 0,
			ProductionRate = 1,
			ActionSpeed = 2,
			AutomativeAction = 3,
			Bandwidth = 4,
			Cost = 5,
			TemperatureMin = 6,
			TemperatureMax = 7,
			FailureRate = 8, //Multiplicative number
			Warrenty = 9,
			Insurance = 10,
			RadiationHardening = 11,
			Certification = 12, //Must be attained
			ReduceWeight = 13,
			CommunicationStrength = 14,
			Safety = 15,
			LowerEnergyConsumption = 16,
			HigherEnergyProduction = 17,
			TopSpeed = 18,
			CarryingCapacity = 19,
			ChemicalType = 20
		}

		/// <summary>
		/// Copies the given requirements into a fresh dictionary; requirements must not be null,
		/// since the loop enumerates it.
		/// </summary>
		public Upgrade(string spaceObjectReference, Enumerations.Action rewardActionName, double rewardValue, SerializableDictionary<RequirementType, string> requirements)
		{
			SpaceObjectReference = spaceObjectReference;
			RewardAction = rewardActionName;
			RewardValue = rewardValue;
			if (Requirements == null)
			{
				Requirements = new SerializableDictionary<RequirementType, string>();
			}
			foreach (var keyValuePair in requirements)
			{
				Requirements.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}

		/// <summary>
		/// Leaves every field at its default, so Requirements stays null until it is assigned.
		/// </summary>
		public Upgrade()
		{
		}

		public void LevelUp()
		{
			// Takes the first space object whose ObjectId equals SpaceObjectReference; one must
			// exist in IOController.SpaceObjectList.
			SpaceObject rSpaceObject = IOController.SpaceObjectList.Find(x => x.ObjectId == SpaceObjectReference);
			if (RewardIsAction)
			{
				rSpaceObject.Actions.Add(RewardAction, RewardValue);
			}
			else
			{
				// Uses reflection to set the public property named after the RewardAction member
				// to RewardValue, so that property must exist and accept a double.
				rSpaceObject.GetType().GetProperty(RewardAction.ToString()).SetValue(rSpaceObject, RewardValue, null);
			}
		}

		public bool CheckIfRequirementsSatified()
		{
			foreach (KeyValuePair<RequirementType, string> kvp in Requirements)
			{
				// Other requirement kinds are not checked. For example, a Credits value of "150"
				// against 100 player credits returns false.
				if (kvp.Key == RequirementType.Credits)
				{
					double lCredits = Convert.ToDouble(kvp.Value);
					if (lCredits > IOController.Player.Credits)
					{
						return false;
					}
				}
			}

			// Also reached when Requirements is empty.
			return true;
		}
	}
}
