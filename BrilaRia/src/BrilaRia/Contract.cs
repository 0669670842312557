/*
 * Holds one contract's data in public fields: identity, display name and logo, status and type,
 * location, expiry, and four keyed collections for requirements, completion times, rewards and
 * penalties. The constructor gives every field a starting value. A new contract therefore starts
 * Available, of type RnD, placed on Earth in the United States, with empty collections and a fresh
 * unique id.
 */
using System;

namespace BrilaRia
{
    [Serializable]
    public class Contract
    {
        public string ContractId;
        public string ContractName;
        public string ContractDetails;
        public string Logo;
        public Enumerations.ContractStatus Status;
        public Enumerations.ContractType ContractType;
        public string CenterOfGravity;
        public string Country;
        public City City;
        public DateTime ExpirationDate;
        public SerializableDictionary<Enumerations.RequirementType, string> Requirements;
        /// <summary>
        /// Uses the same key type as Requirements, but stores a DateTime for each key instead of a
        /// string.
        /// </summary>
        public SerializableDictionary<Enumerations.RequirementType, DateTime> CompleteRequirements;
        public SerializableDictionary<Enumerations.RewardType, string> Rewards;
        public SerializableDictionary<Enumerations.PenaltyType, string> Penalties;

        public Contract(string name, string logo)
        {
            ContractName = name;
            Logo = logo;
            // A new GUID string is made on each construction, so two contracts built with the same
            // name still get different ids.
            ContractId = Guid.NewGuid().ToString();
            Status = Enumerations.ContractStatus.Available;
            ContractType = Enumerations.ContractType.RnD;
            CenterOfGravity = "Earth";
            Country = "United States";
            // This is the default DateTime, i.e. DateTime.MinValue (year 1), until something
            // assigns a real expiry.
            ExpirationDate = new DateTime();
            Requirements = new SerializableDictionary<Enumerations.RequirementType, string>();
            CompleteRequirements = new SerializableDictionary<Enumerations.RequirementType, DateTime>();
            Rewards = new SerializableDictionary<Enumerations.RewardType, string>();
            Penalties = new SerializableDictionary<Enumerations.PenaltyType, string>();
        }

        /// <summary>
        /// Chains to the main constructor, so a contract made without arguments still gets an id,
        /// default status and location, and non-null collections.
        /// </summary>
        public Contract() 
            : this(String.Empty, String.Empty)
        {  }

        public void GenerateContract() { }

        public void GenerateAsteroidContract() { }

        public void GenerateAntarcticContract() { }

        public void GenerateCharityContract() { }

        public void GenerateDebrisContract() { }

        public void GenerateDeliveryContract() { }

        public void GenerateEnergyContract() { }

        public void GenerateLaunchContract() { }

        public void GenerateLoanContract() { }

        public void GenerateLunarInfrastructureContract() { }

        public void GenerateMarsInfrastructureContract() { }

        public void GenerateManufacturingContract() { }

        public void GenerateMilitaryContract() { }

        public void GenerateProductContract() { }

        public void GeneratePropulsionContract() { }

        public void GenerateRemoteSensingContract() { }

        public void GenerateServiceContract() { }

        public void GenerateVenusInfrastructureContract() { }
    }
}
