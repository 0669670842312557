/*
 * Creates robot objects from an XML template named after the robot type, taking only the object
 * type from that template and adding fixed actions in code. A robot tracks current and target
 * city, trip completion, speed, fuel and target coordinates, and its info text gains a destination
 * line while a trip to another city is pending.
 */
using System;
using System.Text;
using System.Xml.Serialization;

using UnityEngine;

namespace BrilaRia {
    /// <summary>
    /// Robot.cs is a subclass of <see cref="SpaceObject"/>. It consist of robot data information and serves as data container 
    /// for all UI related operation. 
    /// </summary>
    [Serializable]
    public class Robot : SpaceObject {
        public RobotTypeEnum RobotType;
        public String CurrentCity;
        public String TargetCity;
        public Boolean TripComplete;

        public double TopSpeed;
        public double Velocity;
        public double Fuel;
        public double MaxFuel;
        public float[] TargetCoordinates;

        public Robot() : base() {}

        /// <summary>
        /// Actions get fixed entries, Transport at 0.0 and InventoryWait at 10.0, instead of the
        /// template's actions; SpaceObjectType must be copied before Name is built from it.
        /// </summary>
        public Robot(RobotTypeEnum robotType) : base(Enum.GetName(robotType.GetType(), robotType)) {
            TextAsset XmlProductData = Resources.Load<TextAsset>(@"XML/" + robotType);

            var r = UtilityMethods.ReadFromXML(XmlProductData) as Robot;

            RobotType = robotType;
            Actions.Add(Enumerations.Action.Transport, 0.0);
            Actions.Add(Enumerations.Action.InventoryWait, 10.0);
            SpaceObjectType = r.SpaceObjectType;

            QuickAction1 = "Transport";
            Name = SpaceObjectType.ToString();
        }

        public override String GetInfo() {
            var info = new StringBuilder(base.GetInfo());

            // The line is added only when TargetCity is non-empty and differs from CurrentCity:
            // current "Paris" with target "Lyon" adds "Destination: Lyon", while target "Paris"
            // adds nothing.
            if (!String.IsNullOrEmpty(TargetCity) && !TargetCity.Equals(CurrentCity)) info.AppendLine($"Destination: {TargetCity}");
            return info.ToString();
        }

        /// <summary>
        /// Inits the airplane.
        /// </summary>
        private void InitAirplane() {
            Cost = 39000000;
            Logo = "Boeing";
            IconXLength = 1;
            IconYLength = 1;
            Mass = 44600;
            Length = 40;
            Width = 33;
            Height = 10;
            CenterOfGravity = "Earth";
            Coordinates = new[] { 51f, 4f, 1f };
            LastAction = Enumerations.Action.InventoryWait;
            LastActionTime = new DateTime(2000, 1, 1, 0, 0, 0);
            Actions.Add(Enumerations.Action.Delivering, 4000.0);
            TopSpeed = 632;
            Velocity = 0;
            Fuel = 0;
            MaxFuel = 0;
            TargetCoordinates = new float[3];
        }

        public enum RobotTypeEnum {
            AirLander,
            Airplane,
            Astronaut,
            Astronaut2,
            BargeLarge,
            BargeMedium,
            BargeSmall,
            Boeing727,
            Boeing747,
            Boeing777,
            Bulldozer,
            CollectorBot,
            Crane,
            Dragon,
            DumpTruck,
            Excavator,
            ExplorerBot,
            ForkLift,
            Helicopter,
            LunarLander,
            LunarRoverVehicle,
            MarsCuriosityRover,
            ResourceProspector,
            RoadRoller,
            SmallLander,
            SpaceExplorationVehicle,
            SpaceShipTwo
        }
    }
}
