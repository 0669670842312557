/*
 * Creates a product from an XML template resource named after its product type, taking only the
 * template's actions and setting inventory type, product type and name in code. Products also
 * carry speed, communication, power, encryption, strength and chemical-symbol fields. Private Init
 * methods assign a full set of fixed values for a few specific craft without any XML.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

namespace BrilaRia {
    /// <summary>
    /// Product.cs is a subclass of <see cref="SpaceObject"/>. It consists of product data information,
    /// and serves as data container for all UI related operation. 
    /// </summary>
    [Serializable]
    public class Product : SpaceObject {
        public ProductTypeEnum ProductType;
        public double TopSpeed;
        public int Bandwidth;
        public int Transponders;
        public string Band;
        public double MaxPower;
        public double Power;
        public double Bitrate;
        public int EncryptionLevel;
        public double Strength;
        public String ChemicalSymbol;

        public Product() : base() { }

        /// <summary>
        /// The enum name, such as "Cassini", goes to the base and also forms the resource path
        /// "XML/Cassini"; the as-cast leaves p null unless that asset deserializes to a Product.
        /// </summary>
        public Product(ProductTypeEnum productType) : base(Enum.GetName(productType.GetType(), productType)) {
            TextAsset XmlProductData = Resources.Load<TextAsset>(@"XML/" + productType);

            var p = UtilityMethods.ReadFromXML(XmlProductData) as Product;

            // Only the action table comes from the template; cost, dimensions and the other shared
            // fields are not copied here, unlike the facility constructor.
            foreach (var action in p.Actions) {
                Actions.Add(action.Key, action.Value);
            }

            // Inventory type is fixed to Product whatever the template holds.
            InventoryType = Enumerations.InventoryType.Product;

            ProductType = productType;
            // Name comes from SpaceObjectType's current value, not from the productType argument
            // stored just above.
            Name = SpaceObjectType.ToString();
        }

        /////NASA Aquarius satellite, used to map the salt
        private void InitAquarius() {
            Logo = "NASA";
            Cost = 60000000.0;
            IconXLength = 1;
            IconYLength = 1;
            Length = 2.7;
            Width = 5.0;
            Height = 2.4;
            Mass = 1350.0;
            Coordinates = new float[]{0, 0, 1};
            CenterOfGravity = "Earth";
            QuickAction1 = "Maneuver";
            QuickAction2 = "SolarSystemMission";
            TopSpeed = -0.0625;
            Bandwidth = 0;
            Transponders = 0;
            Band = "FILLER";
            MaxPower = 0.0;
            Power = 0.0;
            Bitrate = 0.0;
            EncryptionLevel = 0;
            Strength = 0.0;
        }

        ///NASA’s Cassini–Huygens orbital spacecraft that was sent to study Saturn and two of its moons.
        private void InitCassini() {
            Logo = "NASA";
            Cost = 1400000000.0;
            IconXLength = 1;
            IconYLength = 1;
            Length = 4.0;
            Width = 4.0;
            Height = 6.7;
            Mass = 5712.0;
            Coordinates = new float[]{0, 0, 1};
            CenterOfGravity = "Earth";
            QuickAction1 = "Repair";
            QuickAction2 = "SolarSystemMission";
            TopSpeed = -0.0625;
            Bandwidth = 0;
            Transponders = 0;
            Band = "FILLER";
            MaxPower = 0.0;
            Power = 0.0;
            Bitrate = 0.0;
            EncryptionLevel = 0;
            Strength = 0.0;
        }

        ////NASA-ThalesAleniaSpace Jason-2
        private void InitJason2() {
            Logo = "ThalesAleniaSpace";
            Cost = 432000000.0;
            IconXLength = 1;
            IconYLength = 1;
            Length = 1.0;
            Width = 9.7;
            Height = 3.7;
            Mass = 510.0;
            Coordinates = new float[]{0, 0, 1};
            CenterOfGravity = "Earth";
            LastActionTime = new DateTime(2000, 1, 1, 0, 0, 0);
            QuickAction1 = "Repair";
            QuickAction2 = "SolarSystemMission";
            TopSpeed = -0.0625;
            Bandwidth = 0;
            Transponders = 0;
            Band = "FILLER";
            MaxPower = 0.0;
            Power = 0.0;
            Bitrate = 0.0;
            EncryptionLevel = 0;
            Strength = 0.0;
        }

        ///NASA’s Pioneer probe
        private void InitPioneer() {
            Logo = "PioneerAstronautical";
            Cost = 150000000.0;
            IconXLength = 1;
            IconYLength = 1;
            Length = 0.76;
            Width = 0.36;
            Height = 0.76;
            Mass = 259.0;
            Coordinates = new float[]{0, 0, 1};
            CenterOfGravity = "Earth";
            LastAction = Enumerations.Action.InventoryWait;
            TopSpeed = -0.0625;
            Bandwidth = 0;
            Transponders = 0;
            Band = "FILLER";
            MaxPower = 0.0;
            Power = 0.0;
            Bitrate = 0.0;
            EncryptionLevel = 0;
            Strength = 0.0;
        }

        /// <summary>
        /// Each member's name is both the base constructor argument and the XML resource name, so
        /// renaming a member changes which asset is loaded.
        /// </summary>
        public enum ProductTypeEnum {
            ApolloModule,
            Aquarius,
            ATV,
            BEAM,
            Carbon,
            Cassini,
            ComTower,
            Dish,
            DomeLarge,
            DomeMedium,
            DomeSmall,
            Dove,
            ESAModule,
            FalconLandingPad,
            Gold,
            HabitatDemonstrationUnit,
            HTV,
            IBEX,
            Jason2,
            Juno,
            LandingPad,
            LRO,
            MarsOdyssey,
            Nitrogen,
            Orion,
            Oxygen,
            Parachute,
            ParagonModule,
            Pioneer,
            Shenzhou,
            Silver,
            SolarPanel,
            SoyuzModule,
            Water,
            WindTurbine
        }
    }
}
