/*
 * Builds a facility from an XML template stored as a Unity text resource named after its type,
 * copying the shared object data from the deserialized template while fixing center of gravity and
 * coordinates in code. The instance then holds status, staffing, power, research, radiation and
 * oxygen values, and Repair puts a facility back to Nominal when the player can afford it.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

namespace BrilaRia {
    /// <summary>
    /// Facility.cs is a subclass of <see cref="SpaceObject"/>. It consists of facility information data,
    /// and roles like source of information lookup, economic activities (manufacturing),proxy for public
    /// interactions, service provider, etc. 
    /// </summary>
    [Serializable]
    public class Facility : SpaceObject {
        public FacilityStatusEnum FacilityStatus;
        public Double RepairCost;
        public int Workers;
        public int MaxWorkers;
        public double PowerConsumed;
        public double RnDProduced;
        public double RadiationProtection;
        public double OxygenLevel;

        public Facility() : base() {}

        /// <summary>
        /// The base receives the enum member's name, so GoldMine gives "GoldMine", and the same
        /// name forms the resource path "XML/GoldMine". The asset must deserialize to a Facility,
        /// since the as-cast yields null for any other type.
        /// </summary>
        public Facility(FacilityTypeEnum facilityType) : base(Enum.GetName(facilityType.GetType(), facilityType)) {
            TextAsset XmlProductData = Resources.Load<TextAsset>(@"XML/" + facilityType);

            var p = UtilityMethods.ReadFromXML(XmlProductData) as Facility;


            InventoryType = p.InventoryType;

            // Each key/value pair of the template's Actions is added one by one into this
            // instance's Actions.
            foreach (var action in p.Actions) {
                Actions.Add(action.Key, action.Value);
            }

            InOrbit = p.InOrbit;
            Cost = p.Cost;
            Logo = p.Logo;
            IconXLength = p.IconXLength;
            IconYLength = p.IconYLength;
            Length = p.Length;
            Width = p.Width;
            Height = p.Height;
            Mass = p.Mass;
            QuickAction1 = p.QuickAction1;
            QuickAction2 = p.QuickAction2;

            // Set after the copy and independent of the template: every new facility starts
            // centered on Earth with a zeroed three-element coordinate array.
            CenterOfGravity = "Earth";

            Coordinates = new float[3];

        }

        public void ExpediteProduction() {
        }

        public void Produce(string productName) {
        }

        public void Repair() {
            // The comparison is strict, so Credits equal to RepairCost leave the status unchanged,
            // as does any shortfall.
            if (IOController.Player.Credits > RepairCost) FacilityStatus = FacilityStatusEnum.Nominal;
        }

        public enum FacilityStatusEnum {
            Nominal,
            Broken,
            CriticalCondition
        }

        public enum FacilityTypeEnum {
            BA330,
            CapeCanaveralAssembly,
            DiamondMine,
            GoldMine,
            GuianaSpaceCenter,
            ISS,
            MIR,
            ModularBuilding,
            SeaLaunchPlatform,
            SilverMine,
            Skylab,
            SoyuzLaunchPlatform,
            SpaceBallStadium,
            SpaceportAmerica,
            Tiangong1,
            Tiangong2,
            TurbineFactory,
            WallopsPlatform,
            Warehouse,
            WaterTower
        }
    }
}
