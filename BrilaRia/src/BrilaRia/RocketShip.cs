/*
 * Defines a launch vehicle as a SpaceObject subclass that adds thrust, payload capacities, a
 * failure rate and a human-rating flag. The enum constructor chains to the base string constructor
 * with the member's name. It then loads a TextAsset from Resources at "XML/" plus that same name,
 * deserializes it through UtilityMethods.ReadFromXML, and copies the result's fields and action
 * entries onto the new instance. The string constructor either fills a fixed set of test values or
 * takes only a small subset from XML. Private Init methods hold hard-coded stats per vehicle, and
 * a private switch on the enum dispatches to them.
 */
using System;
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Because SpaceObject's XmlInclude attribute lists this type, XML deserialization can produce
    /// a RocketShip wherever a SpaceObject is declared, inheriting identity, geometry, location and
    /// the Actions dictionary.
    /// </summary>
    [Serializable]
    public class RocketShip : SpaceObject
    {
        /// <summary>
        /// Member names double as resource names: the enum constructor builds the asset path and
        /// the base SpaceObjectType from the member's name, so renaming a member changes which XML
        /// asset is loaded and which type name is parsed.
        /// </summary>
        public enum RocketShipTypeEnum
        {
            ACMERocket,
            Ariane5,
            Buran,
            ChangZheng,
            Cyclone4,
            Delta4,
            Dnepr,
            DreamChaser,
            Falcon9,
            FalconHeavy,
            HII,
            KSLV,
            N1,
            NewGlenn2,
            NewGlenn3,
            NewShepard,
            PSLV,
            Safir,
            SaturnV,
            Shavit,
            SingleWhiteKnightTwo,
            Soyuz,
            SpaceShuttle,
            Stratolaunch,
            Taurus,
            Vega,
            WhiteKnightTwo,
            Zenit,
            Jupitor,
            NewGlenn,
            SpaceLaunchSystem
        }

        /// <summary>
        /// The enum constructor reads this from the deserialized asset, while the string
        /// constructor assigns one fixed member whatever text it was given.
        /// </summary>
        public RocketShipTypeEnum RocketShipType;

        /// <summary>
        /// Init methods mark this value as newtons; methods that don't set it leave the previous
        /// value, which is 0 on a fresh object.
        /// </summary>
        public double Thrust;

        /// <summary>
        /// Init methods assign either 0 or a fraction between 0 and 1.
        /// </summary>
        public double FailureRate;
        /// <summary>
        /// These three are payload masses in kilograms, following the Init methods' unit notes; any
        /// capacity an Init method leaves unset keeps the double default of 0.
        /// </summary>
        public double WeightToLEO;
        public double WeightToGEO;
        public double WeightToTLI;
        public bool HumanRated;
        /// <summary>
        /// No constructor or Init method here assigns this, so it stays null unless something else
        /// sets it or deserialization fills it.
        /// </summary>
        public string TargetPlanet;

        /// <summary>
        /// Runs the parameterless base constructor, which does nothing, so Actions, Assignees,
        /// Upgrades and Coordinates stay null; XmlSerializer needs a public parameterless
        /// constructor to create instances.
        /// </summary>
        public RocketShip()
        {
        }

        /// <summary>
        /// The base constructor parses the text into Enumerations.SpaceObjectType with Enum.Parse,
        /// which throws for names the enum lacks, and creates a fresh ObjectId plus empty Actions,
        /// Assignees and Upgrades before this body runs.
        /// </summary>
        public RocketShip(string spaceObjectType) : base(spaceObjectType)
        {
            // The literal "TestRocket" skips resource loading and replaces the Guid from the base
            // constructor with "0", so every test rocket carries the same ObjectId.
            if (spaceObjectType == "TestRocket")
            {
                ObjectId = "0";
                SpaceObjectType = Enumerations.SpaceObjectType.Falcon9;
                InventoryType = Enumerations.InventoryType.RocketShip;
                RocketShipType = RocketShipTypeEnum.Falcon9;
                LastAction = Enumerations.Action.Launch;
            }
            else
            {
                // Only InventoryType and LastAction are taken from the loaded object; cost,
                // geometry, location and actions keep the base constructor's defaults.
                var text = (TextAsset)Resources.Load("XML/" + spaceObjectType);

                var sObject = UtilityMethods.ReadFromXML(text);

                InventoryType = sObject.InventoryType;

                RocketShipType = RocketShipTypeEnum.Falcon9;
                LastAction = sObject.LastAction;
            }
        }

        /// <summary>
        /// Enum.GetName turns the member into its declared name, and the base constructor parses
        /// that name into SpaceObjectType, so a member used here must also exist by the same name
        /// in Enumerations.SpaceObjectType.
        /// </summary>
        public RocketShip(RocketShipTypeEnum rocketShipType) :
            base(Enum.GetName(rocketShipType.GetType(), rocketShipType))
        {
            // String concatenation with an enum uses its name, so the path is "XML/" followed by
            // the same name passed to the base constructor.
            var text = Resources.Load<TextAsset>("XML/" + rocketShipType);

            // The as-cast yields null when the asset describes a type other than RocketShip, and
            // the first field read below would then throw NullReferenceException.
            var sObject = UtilityMethods.ReadFromXML(text) as RocketShip;

            // Asset values overwrite the base-initialized ones, and Name replaces the enum name
            // set by the base constructor. ObjectId, InventoryTime, LastAction and LastActionTime
            // keep the fresh values from the base constructor.
            SpaceObjectType = sObject.SpaceObjectType;
            InventoryType = sObject.InventoryType;
            RocketShipType = sObject.RocketShipType;
            QuickAction1 = sObject.QuickAction1;
            Name = sObject.Name;

            // Entries go into the dictionary the base constructor created, so this instance
            // doesn't share the deserialized dictionary object.
            foreach (var action in sObject.Actions)
            {
                Actions.Add(action.Key, action.Value);
            }

            Cost = sObject.Cost;

            Logo = sObject.Logo;

            IconXLength = sObject.IconXLength;
            IconYLength = sObject.IconYLength;

            Length = sObject.Length;
            Width = sObject.Width;
            Height = sObject.Height;
            Mass = sObject.Mass;

            CenterOfGravity = sObject.CenterOfGravity;
            // Arrays are reference types, so this instance and the deserialized object share one
            // Coordinates array.
            Coordinates = sObject.Coordinates;

            Thrust = sObject.Thrust;

            // TargetPlanet, InOrbit, QuickAction2 and Upgrades are not copied from the asset and
            // keep the base constructor's values.
            FailureRate = sObject.FailureRate;
            WeightToGEO = sObject.WeightToGEO;
            WeightToLEO = sObject.WeightToLEO;
            WeightToTLI = sObject.WeightToTLI;
            HumanRated = sObject.HumanRated;
        }

        /// <summary>
        /// Maps enum members to their Init methods; members with no case leave the object
        /// unchanged. Most Init methods add to Actions, so the object needs the non-null dictionary
        /// that the string and enum constructors create and the parameterless one doesn't.
        /// </summary>
        private void RocketSwitch(RocketShipTypeEnum orbitalType)
        {
            switch (orbitalType)
            {
                case RocketShipTypeEnum.Ariane5:
                    InitAriane5();
                    break;

                case RocketShipTypeEnum.Buran:
                    InitBuran();
                    break;

                case RocketShipTypeEnum.ChangZheng:
                    InitChengZheng();
                    break;

                case RocketShipTypeEnum.Cyclone4:
                    InitCyclone4();
                    break;

                case RocketShipTypeEnum.Delta4:
                    InitDelta4Heavy();
                    break;

                case RocketShipTypeEnum.Dnepr:
                    InitDnepr();
                    break;

                case RocketShipTypeEnum.DreamChaser:
                    InitDreamChaser();
                    break;

                case RocketShipTypeEnum.Falcon9:
                    InitFalcon9();
                    break;

                case RocketShipTypeEnum.FalconHeavy:
                    InitFalconHeavy();
                    break;

                case RocketShipTypeEnum.Jupitor:
                    InitJupitor();
                    break;

                case RocketShipTypeEnum.N1:
                    InitN1();
                    break;

                case RocketShipTypeEnum.NewGlenn:
                    InitNewGlenn();
                    break;

                case RocketShipTypeEnum.NewShepard:
                    InitNewShepard();
                    break;

                case RocketShipTypeEnum.SaturnV:
                    InitSaturnV();
                    break;

                case RocketShipTypeEnum.Soyuz:
                    InitSoyuz();
                    break;

                case RocketShipTypeEnum.SpaceLaunchSystem:
                    InitSpaceLaunchSystem();
                    break;

                case RocketShipTypeEnum.SpaceShuttle:
                    InitSpaceShuttle();
                    break;

                case RocketShipTypeEnum.Stratolaunch:
                    InitStratolaunch();
                    break;

                case RocketShipTypeEnum.Taurus:
                    InitTaurus();
                    break;

                case RocketShipTypeEnum.Vega:
                    InitVega();
                    break;

                case RocketShipTypeEnum.Zenit:
                    InitZenit();
                    break;
            }
        }

        /// <summary>
        /// Each Init method sets only the fields it names and leaves the others as they were.
        /// Coordinates follow SpaceObject's latitude, longitude, altitude layout, and every Init
        /// method here uses 1.00 as the third value.
        /// </summary>
        private void InitAriane5()
        {
            Cost = 100000000;
            Logo = "ArianeSpace";
            IconXLength = 1;
            IconYLength = 2;

            Length = 5.4;
            Width = 5.4;
            Height = 52;
            Mass = 777000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {5.21f, -52.77f, 1.00f};

            Thrust = 1.556e+7; //N
            FailureRate = 0;
            WeightToGEO = 10500; //kg
            WeightToLEO = 16000; //kg
            HumanRated = true;

            // The number stored with InventoryWait differs per vehicle: 5500 here, 6000, 7000 or
            // 10000 elsewhere.
            Actions.Add(Enumerations.Action.InventoryWait, 5500);
        }

        /// <summary>
        /// Sets only cost, payload, failure rate, rating and the wait action, leaving geometry,
        /// thrust, logo, icon size and location untouched.
        /// </summary>
        private void InitBuran()
        {
            Cost = 120000000;

            FailureRate = 0;
            WeightToGEO = 10500; //kg
            WeightToLEO = 88000; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// Sets no Cost, Logo, icon size, Coordinates or Thrust.
        /// </summary>
        private void InitChengZheng()
        {
            Length = 7.85;
            Width = 7.85;
            Height = 54.838;
            Mass = 426000; //kg

            CenterOfGravity = "Earth";

            FailureRate = 0;
            WeightToGEO = 5100; //kg
            WeightToLEO = 12000; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// Leaves FailureRate and all three payload capacities unset.
        /// </summary>
        private void InitCyclone4()
        {
            Cost = 25000000;
            Logo = "Brazilian Space Agency";
            IconXLength = 1;
            IconYLength = 2;

            Length = 6.4;
            Width = 6.4;
            Height = 40.8;
            Mass = 900; //kg

            CenterOfGravity = "Earth";

            Thrust = 22000; //N
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// This is the only Init method here that assigns a nonzero FailureRate.
        /// </summary>
        private void InitDelta4Heavy()
        {
            Cost = 250000000;
            Logo = "United Launch Alliance";
            IconXLength = 1;
            IconYLength = 2;

            Length = 5;
            Width = 5;
            Height = 72;
            Mass = 733000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {0.0f, 0.0f, 1.00f};

            Thrust = 2.2e+7; //N
            FailureRate = 0.055555555555555552;
            WeightToGEO = 14220; //kg
            WeightToLEO = 28790; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// The geometry, thrust and capacities match InitDreamChaser's; this method alone of the
        /// two also sets FailureRate.
        /// </summary>
        private void InitDnepr()
        {
            Cost = 4000000;
            Logo = "NASA";
            IconXLength = 1;
            IconYLength = 2;

            Length = 3;
            Width = 3;
            Height = 34.3;
            Mass = 211000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {0.0f, 0.0f, 1.00f};

            Thrust = 994300; //N
            FailureRate = 0;
            WeightToLEO = 4500; //kg
            WeightToTLI = 550; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// Same values as InitDnepr except Cost, and FailureRate is not assigned.
        /// </summary>
        private void InitDreamChaser()
        {
            Cost = 75000000;
            Logo = "NASA";
            IconXLength = 1;
            IconYLength = 2;

            Length = 3;
            Width = 3;
            Height = 34.3;
            Mass = 211000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {0.0f, 0.0f, 1.00f};

            Thrust = 994300; //N
            WeightToLEO = 4500; //kg
            WeightToTLI = 550; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// Adds no entry to Actions, unlike most Init methods; only the two methods that set the 5
        /// by 5 by 16 geometry do the same.
        /// </summary>
        private void InitFalcon9()
        {
            Cost = 62000000;
            Logo = "SpaceX";
            IconXLength = 1;
            IconYLength = 2;

            Length = 3.6;
            Width = 3.6;
            Height = 69.2;
            Mass = 333400; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {28.474f, -80.577f, 1.00f};

            Thrust = 549054; //N
            FailureRate = 0;
            WeightToGEO = 8300; //kg
            WeightToLEO = 22800; //kg
            HumanRated = true;
        }

        private void InitFalconHeavy()
        {
            Cost = 96000000;
            Logo = "SpaceX";
            IconXLength = 1;
            IconYLength = 2;

            Length = 3.66;
            Width = 3.66;
            Height = 70;
            Mass = 1420788; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {28.5729f, -80.649f, 1.00f};

            Thrust = 3.6e+7; //N
            WeightToGEO = 22200; //kg
            WeightToLEO = 54400; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 10000);
        }

        /// <summary>
        /// Sets only dimensions, location and the wait action, and Length and Width differ
        /// slightly, unlike the square footprints elsewhere. Cost, Mass, Thrust and the capacities
        /// stay as they were.
        /// </summary>
        private void InitJupitor()
        {
            Length = 3.648;
            Width = 3.658;
            Height = 21.31;

            CenterOfGravity = "Earth";
            Coordinates = new [] {0.0f, 0.0f, 1.00f};

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        private void InitN1()
        {
            Cost = 54000000;
            Logo = "ArianeSpace";

            Length = 17;
            Width = 17;
            Height = 105;
            Mass = 333400; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {28.474f, -80.577f, 1.00f};

            Thrust = 45400000; //N
            FailureRate = 0;
            WeightToLEO = 105000; //kg
            WeightToTLI = 23500; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// Sets no payload capacity and adds no action entry; InitNewShepard assigns exactly the
        /// same values.
        /// </summary>
        private void InitNewGlenn()
        {
            Cost = 60000000;
            Logo = "BlueOrigin";
            IconXLength = 1;
            IconYLength = 2;

            Length = 5;
            Width = 5;
            Height = 16;
            Mass = 75000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {31.42f, -104.75f, 1.00f};

            Thrust = 490000; //N
            FailureRate = 0;
            HumanRated = true;
        }

        private void InitNewShepard()
        {
            Cost = 60000000;
            Logo = "BlueOrigin";
            IconXLength = 1;
            IconYLength = 2;

            Length = 5;
            Width = 5;
            Height = 16;
            Mass = 75000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {31.42f, -104.75f, 1.00f};

            Thrust = 490000; //N
            FailureRate = 0;
            HumanRated = true;
        }

        /// <summary>
        /// This is the only Init method with IconYLength 3. The cost literal is beyond int range,
        /// which the compiler accepts as a long constant converted to the double Cost.
        /// </summary>
        private void InitSaturnV()
        {
            Cost = 6400000000;
            Logo = "NASA";
            IconXLength = 1;
            IconYLength = 3;

            Length = 10.1;
            Width = 10.1;
            Height = 110.6;
            Mass = 2800000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {28.5729f, -80.649f, 1.00f};

            Thrust = 35100000; //N
            FailureRate = 0;
            WeightToLEO = 140000; //kg
            WeightToTLI = 48600; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 10000);
        }

        private void InitSoyuz()
        {
            Cost = 65000000;
            Logo = "ArianeSpace";
            IconXLength = 1;
            IconYLength = 2;

            Length = 10.3;
            Width = 10.3;
            Height = 45.6;
            Mass = 308000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {45.62f, -63.31f, 1.00f};

            Thrust = 7000000; //N
            FailureRate = 0;
            WeightToLEO = 6450; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// Sets neither FailureRate nor HumanRated, so both keep whatever they held before.
        /// </summary>
        private void InitSpaceLaunchSystem()
        {
            Cost = 500000000;
            Logo = "NASA";
            IconXLength = 1;
            IconYLength = 2;

            Length = 8.4;
            Width = 8.4;
            Height = 64.6;
            Mass = 1015000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {28.5729f, -80.649f, 1.00f};

            Thrust = 7440000; //N
            WeightToLEO = 130000; //kg

            Actions.Add(Enumerations.Action.InventoryWait, 10000);
        }

        private void InitSpaceShuttle()
        {
            Cost = 450000000;
            Logo = "NASA";
            IconXLength = 1;
            IconYLength = 2;

            Length = 8.7;
            Width = 8.7;
            Height = 56.1;
            Mass = 2027557; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {28.5729f, -80.649f, 1.00f};

            Thrust = 30250000; //N
            FailureRate = 0;
            WeightToGEO = 3810; //kg
            WeightToLEO = 27500; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 10000);
        }

        /// <summary>
        /// This is the only Init method with a wide icon (2 by 1) and the only one that assigns
        /// LastActionTime, using a fixed constructed DateTime rather than DateTime.Now. It also
        /// sets Cost and Thrust explicitly to 0.
        /// </summary>
        private void InitStratolaunch()
        {
            Cost = 0;
            Logo = "StratolaunchSystems";
            IconXLength = 2;
            IconYLength = 1;

            Mass = 544311; //kg
            Length = 73.9;
            Width = 117;
            Height = 11;

            CenterOfGravity = "Earth";
            Coordinates = new [] {28.57f, -80.65f, 1.00f};

            LastActionTime = new DateTime(2000, 1, 1);

            Actions.Add(Enumerations.Action.InventoryWait, 10000);
            Thrust = 0;
        }

        /// <summary>
        /// Sets the smallest nonzero LEO capacity after the Vega case, with no GEO or TLI figure.
        /// </summary>
        private void InitTaurus()
        {
            Cost = 75000000;
            Logo = "OrbitalSciences";
            IconXLength = 1;
            IconYLength = 2;

            Length = 2.35;
            Width = 2.35;
            Height = 27.9;
            Mass = 73000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {37.88f, -75.437f, 1.00f};

            Thrust = 1606600; //N
            FailureRate = 0;
            WeightToLEO = 580; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 6000);
        }

        /// <summary>
        /// Coordinates here carry a positive second value, so GetInfo would format this longitude
        /// on the opposite side from the Ariane5 values.
        /// </summary>
        private void InitVega()
        {
            Cost = 710000;
            Logo = "ArianeSpace";
            IconXLength = 1;
            IconYLength = 2;

            Length = 3;
            Width = 3;
            Height = 30;
            Mass = 137000; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {5.2f, 52.77f, 1.00f};

            Thrust = 2261000; //N
            FailureRate = 0;
            WeightToLEO = 369; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 10000);
        }

        /// <summary>
        /// The 7000 wait value is used only here; the other vehicles use 5500, 6000 or 10000.
        /// </summary>
        private void InitZenit()
        {
            Cost = 50000000;
            Logo = "SeaLaunch";
            IconXLength = 1;
            IconYLength = 2;

            Length = 3.9;
            Width = 3.9;
            Height = 59.6;
            Mass = 462200; //kg

            CenterOfGravity = "Earth";
            Coordinates = new [] {0f, -160f, 1.00f};

            Thrust = 8180000; //N
            FailureRate = 0;
            WeightToLEO = 13740; //kg
            HumanRated = true;

            Actions.Add(Enumerations.Action.InventoryWait, 7000);
        }
    }
}
