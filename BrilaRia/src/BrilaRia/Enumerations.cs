/*
 * Gathers the game's category lists as enums nested in one class, referenced as Enumerations.X,
 * plus three helpers that walk an enum's members. Each enum numbers its members from 0 in
 * declaration order. Inserting, removing or reordering a member therefore renumbers every later
 * one in any data that holds them as integers. Renaming a member changes the text that ToString,
 * Enum.Parse and XmlSerializer use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRia{
	/// <summary>
	/// Serializable marks only the outer class, which has no instance fields; enum types are
	/// serializable on their own.
	/// </summary>
	[Serializable]
    public class Enumerations{

		/// <summary>
		/// None has value 8, not 0, so an unset Action field reads as InventoryWait rather than
		/// None.
		/// </summary>
		public enum Action {
			InventoryWait, InventoryIdle, InOrbitIdle, Mission, Launch, Landing, Delivering, Transport, None, Mining
		}

		public enum ActionTypeOld {
			Analyze, Assign, Build, Collect, ClimbOutOfCrater, Delivering, Dig, FuelUp, GoTo, Launch, Mine,
			Recharge, Repair, ReturnToBase, Scan, Sell, SolarSystemMission, Transport, Upgrade
		}

		public enum BioProductType
		{
			BlackFungi, MarsMicrobeGene, YouthAndMindPill, BioLabToys, Pharmaceuticals,
			Machines, RadiationPill, SomaPill
		}

		/// <summary>
		/// The semicolon after the closing brace is allowed and has no effect; with no None member,
		/// an unset BuildingType is Factory.
		/// </summary>
		public enum BuildingType {
			Factory, Investment, Storage, Utility
		};

		/// <summary>
		/// Eight regions numbered in listed order, NorthAmerica 0 through Antarctica 7.
		/// </summary>
		public enum CampaignType {
			NorthAmerica, EuropeRussia, Asia, EasternPacific, SouthAmerica, MiddleEast, Africa, Antarctica
		}
	
		/// <summary>
		/// Here None is value 0, so an unset ChemicalType is None. Methane is 21 here but 3 in
		/// FuelType, so casting between the two by number does not keep the name.
		/// </summary>
		public enum ChemicalType
		{
			None, Carbon, Oxygen, Nitrogen, Silver, Gold, Palladium, Titanium, Gadolinium,
			Iron, Nickle, Aluminum, Uranium, Opal, Zinc, Coal, Clay, Concrete, Steel, Limestone,
			Plutonium, Methane, JetFuel
		}

		public enum CommunicationType
		{
			GroundStation, Dish, RadarJammingSystem, Beacon, RelyStation, Bandwidth, LongRangeRadio, Laser
		}

		public enum ConstructionType {
			Bulldozer, DumpTruck, Crane, Driller, Grader, Excavator, Roller, PileDriver, WrickingBall,
			WheelLoader, Forklift
		}

		/// <summary>
		/// Values run Red 0, Orange 1, Yellow 2, Green 3, so numeric comparisons follow the listed
		/// order.
		/// </summary>
		public enum ContractState { Red, Orange, Yellow, Green };

		/// <summary>
		/// Two values, Available 0 and Complete 1; a newly created status defaults to Available.
		/// </summary>
		public enum ContractStatus { Available, Complete };
    
		public enum ContractType{
			Charity, Communications, Construction, Debris, Energy,
			Investment, Launch, Military, RnD, Service,
			Transportation
		};

		public enum EmployeeType {
			RocketScientist, NuclearScientist, Astronaut, Lobbyist, Pilot, Engineer, Doctor, Civilian,
			ProjectManager, ExplorationSpecialist, SolarPanelSpecialist, RobotSpecialist, RobotConsultant,
			ComputerScientist
		};

		public enum EnergyType {
			Coal, NaturalGas, Oil, Wind, Nuclear, Solar, Geothermal, BioChemical, Plasma, H3,
			Fusion, FastBreederReactor, NeutronReactor, MagneticNuclear, LossLess, Wave, Dam, EnergyDepo,
			FromTheGrid, RefuelStation, MiniReactor, UltraCapacitor
		}

		/// <summary>
		/// With one member, every EngineType value made from 0, including the default, is RS25.
		/// </summary>
		public enum EngineType {
			RS25
		}

		/// <summary>
		/// None is not first, so an unset EventType reads as UsernameLanguageSelect.
		/// </summary>
		public enum EventType {
			UsernameLanguageSelect, PasswordSelect, CampaignSelect, Introduction, DialogMenu,
			SolarSystemMenu, SolarSystemSubMenu, RnDMenuExplanation, CountryMenu, MoonMenu,
			StarMenu, MainMenu, ContractMenu, RnDTimedTest, FillContract, SpaceNewsMenu,
			BuyMenu, RocketLaunchMenu, FalconLandingMenu, InventoryMenu, SatelliteMission,
			XPrize, RemoteSensing, Communications, SpaceDebrisLaser, NavigationWalkThrough,
			DeepSpace, FirstContractExplanation, InventoryMenuExplanation, BuyExplanation,
			SpaceXVideo, ElonIntroduction, BuyMenuExplanation, Falcon9MiniGameExplanation,
			KhanAcademyVideo, TransportContractExplanation, Falcon9TiltExplanation,
			FirstFalcon9Launch, Falcon9Landing, MoonSpeechCutScene, XPrizePick,
			FillContractExplanation2, SatelliteCommunicationExplanation,
			SatelliteRemoteSensingExplanation, SatelliteThermalExplanation,
			SatelliteDeepSpaceExplantion, ResourceCollectionExplanation, ConstructionExplanation,
			FactoryExplanation, EnergyExplanation, OrbitalDebrisExplanation, NearEarthObjectsExplanation,
			SatelliteNavigationExplanation, SpaceStation, SunInformationMenuPopUp, LaboratoryExplanation,
			MilitaryContractsExplaniation, CharityContractExplanation, AntarcticContractExplanation,
			SpaceportAmericaFirstTime, CosmodromeFirstTime, SeaLaunchFirstTime, WallopsFirstTime,
			CapeCanaveralFirstTime, FirstLunarRoboticMission, FirstWomenToTheMoonMission,
			MarsFlyByMission, FirstNASACenterOnMoon, PaycheckExplanation, InventoryExplanation,
			TravelTimeExplanation, LevelUpExplanation, None,BillNye,DeepSpaceExplanation,
			ContractMenuExplanation, RnDExplanation, FillContractExplanation
		}

		public enum FactoryType {
			Ceramics, Automotive, ConstructionEquipment, TemperatureControlUnits, Munitions,
			Battery, Turbine, Prefab, ElectricRailway, Plastic, SheetMetal, Robotics, Electronics,
			Satellite, RocketEngine, HeatShield, RocketFairing
		}

		/// <summary>
		/// Empty is last, with value 3, so an unset FieldType is SolarWindFarm.
		/// </summary>
		public enum FieldType {
			SolarWindFarm, Plantation, Drug, Empty
		}

		public enum FuelType {
			Kerosene, Hydrogen, Hydrazine, Methane, Silicon
		}

		/// <summary>
		/// RocketShip is 0 here but 1 in InventoryType, where Facility is 0, so the two enums can't
		/// be converted by casting the integer.
		/// </summary>
		public enum InventorySubtype {
			RocketShip, Investment, Factory, Storage, Utility, Orbital, Transportation,
			Construction, Military, Lander, Pressurized, Propulsion, Subsystem, Laboratory,
			Astronaut, Robot,Employee, Machine, Mineral, Communication, Satellite, Energy
		}

		public enum InventoryType
		{
			Facility, RocketShip, Robot, Product, Mineral
		}

		public enum InvestmentType {
			OilRig, OilRefinery, Mine, Hotel, Casino, SportArena, Bank, Laboratory, Field, ConstructionSite,
			Beach, Forest, Farm, WaterSpring, Biodome
		}

		public enum LaboratoryType {
			RoboticsLab, AstronomyLab, BiologyLab, ChemistyLab, NuclearLab, DiamondLab, ComputerLab, SpaceLab,
			CleanRoom
		}

		public enum LanderType {
			GrummanLander, GrummanAccentModule, Scorpius, Xombie, Pixel, ChangE, Altair, Dragon
		}

		/// <summary>
		/// Several names, such as Dragon, ISS, BA330 and BEAM, also appear in PressurizedType at
		/// other positions; matching a member across the two needs Enum.Parse on its name, not a
		/// cast.
		/// </summary>
		public enum ModuleType
		{
			Lander, Pressurized, Subsystem, Energy,
			BA330, Dragon, ISS, BEAM, Shenzhou, Orion, HTV, ATV, Tiangong1, Tiangong2, ESAModule
		}

		/// <summary>
		/// Jason2, IBEX and Cassini are 0, 1 and 2 here; SpaceObjectType also has these names at
		/// other values.
		/// </summary>
		public enum NASASatelliteType {
			Jason2, IBEX, Cassini
		}

		public enum OrbitalType {
			Falcon9, Pegasus, Balloon, SLS, N1, SaturnV, Taurus, Antares, Zenit, Soyuz,
			ChangZheng, Vega, Angara, Proton, Hermes, Ariane5, Ariane6, Safir, Shavit, KSLV,
			GSLV, H2, Unha, Naro, Dnepr, Epsilon, Cyclone, Titan, Delta4, Atlas5, LauncherTwo, Buran, 
			Shuttle, Stratolaunch, Lynx, SpaceshipTwo, Skylon, MarsColonialTransporter, NERVA, ProjectOrion,
			DCX, S3, Clipper, Liberty, DreamChaser, FlyingSaucer
		}

		public enum PenaltyType {
			Credit, Reputation
		}

		/// <summary>
		/// PlayerDefined is last; members added after it keep every existing value, while inserting
		/// before it renumbers it.
		/// </summary>
		public enum PressurizedType
		{
			MastenXS1, Dragon, ISS, BA330, FuelDepo, PressurizedWarehouse, WaterSystem, Greenhouse, Energy, WasteDisposal, Gymnasium, 
			SolarPanel, Generators, Capacitors, EnergyControlUnit, BackupEnergySystem, LifeSupportSystem, FiltrationSystem,
			OxygenStorage, WaterStorage, FoodStorage, Living, University, Hospital, Entertainment, 
			Offices, Store, Restaurant, Thunderdome, MTSA, BEAM, RefuelStation, ATV, HTV, SpaceHab, Orion, Apollo,
			Soyuz, Salyut, ISSModule1, ISSModule2, ISSModule3, Kitchen, VacuumChamber, SleepingBunk, RadiationShelter,
			SmallLifeSupport, LargeLifeSupport, Shenzhou, Progress, Soyut, VirginReproductiveLab, EMPCapsule, Skylab,
			PlayerDefined
		}

		public enum ProductType {
			Weapons, SuperComputer, CarbonFiber, Plastic, Water, Food, Spacesuit, Clothes, Energy, Battery, Boat,
			Drone, Microbes,AntiRadiationMachine, Airframe, CoolantSystem, GuidanceSystem, Sensor, Altimeter, Pyrotechnics,
			RadiationSurveillanceInstrumentation, Appliances, Computers, NuclearMagneticResonanceImaging,
			SatelliteInstrumentation, RocketBerries, TripleTensileSteel, ThreeDimensionalPrinter, 
			Vectran, Telescope, Exoskeletons, FlyingCar, Fertilizer, Laser, Billboard, RollupDisplay, 
			LanguageTranslator, DigitalSignalProcessors, Microcontrollers, Amplifiers, FieldProgrammableGateArrays, CPUs,
			RocketCam, PolymerFibers, FoodPerservatives, WashMachines, Parachute
		}

		public enum PropulsionType {
			Automotive, Turbine, Lightening, SlingShot, DeepSpace, Ion, Electronic, DigitalSolid, ChemicalSolid,
			ChemicalLiquid, Green, SolarSail, MagneticSail, Nuclear, Vasmir, Laser
		}

		/// <summary>
		/// Credit is value 0 here and in PenaltyType and RewardType, and Reputation is 1 in both
		/// PenaltyType and RewardType. The enums are still distinct types and need a cast to
		/// compare.
		/// </summary>
		public enum RequirementType {
			Credit, RnD, Time, Cargo, ItemExists, GameProgression, WeightSizeToOrbit, Launch, Bandwidth, KiloWattHours,
			DateToComplete, Experience, TechLevel, License, PiecesOfDebris
		}

		public enum RewardType
		{
			Credit, Reputation, Unlock, UnlockEvent
		}

		/// <summary>
		/// The deeper indentation groups nothing: the enum is flat, so QuantitativeReasoning is 0,
		/// AlgebraicModels 1 and FuncationsAndModels 2, with each following member one higher.
		/// </summary>
		public enum RnDCategory 
		{
			QuantitativeReasoning,
			AlgebraicModels,
				FuncationsAndModels,
				PatternsAndSequences,
				LinearFunctions,
				FormsOfLinearFunctions,
				LinearEquationsAndInequalities,
				MultiVariableCategoricalData,
				OneVariableDataDistribution,
				LinearModelingAndRegression,
				SolvingSystemsOfLinearEquations,
				ModelingWithLinearSystems,
				PiecewiseDefinedFunctions,
				RationalExponents,
				Radicals,
				GeometricSequences,
				ExponentialFunctions,
				ExponentialEquationsAndModels,
				AddingAndSubtractingPolynomials,
				MultiplyingPolynomials,
				GraphingQuadracticFunctions,
				ConnectingIntercepts,
				FactorsToSolveEquations,
				SquareRootsToSolveEquations,
				QuadracticModels,
				FunctionsAndInverses
		}

		/// <summary>
		/// Four members, 0 to 3; Cycle below prints them.
		/// </summary>
		public enum RnDType
		{
			BnN, EnP, CnC, DnS
		};

		/// <summary>
		/// Test is value 0, so an unset RobotType reads as Test.
		/// </summary>
		public enum RobotType
		{
			Test, Collector, Explorer, Builder, Worker, Factory, 
			Maker, Harvester, Vacuum, Repair, Spinner, Humanoid, LRV, XPrizeTeam, RoboticArm, RoboticHand
		}

		public enum SatelliteType
		{
			Optical, Thermal, Communication, Navigation, Experimental, Weather, Probe, SolarWind, 
			CubeSat, NanoSat, PicoSat, Military, DeepSpaceIndustries, NASA
		}

		public enum SpaceObjectType
		{
			ACMERocket, AirLander, Airplane, Aquarius, Ariane5, BA330, BargeLarge, BargeMedium, BargeSmall,
			BEAM, Boeing727, Bulldozer, Buran, CapeCanaveralAssembly, Cassini, ChangZheng, ComTower, Crane,
			Cyclone4, Delta4, DiamondMine, Dish, Dnepr, DomeLarge, DomeMedium, DomeSmall, Dove, Dragon,
			DreamChaser, DumpTruck, ESAModule, Excavator, ExplorerBot, Falcon9, FalconHeavy, 
			FalconLandingPad, ForkLift, GoldMine, Gold, GuianaSpaceCenter, HabitatDemonstrationUnit, 
			Helicopter, HII, HTV, IBEX, ISS, Jason2, Juno, KSLV, LandingPad, LRO, LunarLander, LunarRoverVehicle, 
			MarsCuriosityRover, MarsOdyssey, MIR, ModularBuilding, N1, NewGlenn2, NewGlenn3, NewShepard, Nitrogen, 
			Orion, Oxygen, Parachute, ParagonModule, Pioneer, PSLV, ResourceProspector, RoadRoller, Safir, 
			SaturnV, SeaLaunchPlatform, Shavit, Shenzhou, SilverMine, Silver, SingleWhiteKnightTwo, 
			Skylab, SmallLander, SolarPanel, SoyuzLaunchPlatform, SoyuzModule, Soyuz, SpaceBallStadium, SpaceExplorationVehicle,
			SpaceportAmerica, SpaceShipTwo, SpaceShuttle, Stratolaunch, Taurus, Tiangong1, Tiangong2, Vega,
			WallopsPlatform, Warehouse, WaterTower, Water, WhiteKnightTwo, WindTurbine, Zenit
		}

		public enum StorageType
		{
			/// <summary>
			/// WaterTower and Warehouse also exist in SpaceObjectType, as separate members with
			/// unrelated numbers.
			/// </summary>
			WaterTower, Warehouse, GasStorage, ControlledStorage, Crate, Shipyard
		}

		public enum SubsystemType
		{
			SuperConductor, ElectricalWiring, PresurePump, WaterPipe, AirDuct, VentilationPanel, 
			Battery, HeatingCooling, HumidityControl, LandingDocking, DeploymentModule, 
			RadiationShielding, MicroMeteorResistance
		}

		public enum TechType
		{
			Polymer, GeneManipulation, BrainInterfacing, FluidDynamics, Nuclear, Battery,
			Robotics, Electronics, Communication, Drilling, Manufacturing, Optics, Weapons
		}

		public enum TransportationType {
			Transporter, LunarRover, Boat, Plane, Truck
		}

		/// <summary>
		/// Energy is 0 here. It is also a member of InventorySubtype, ModuleType, PressurizedType
		/// and ProductType, where none of them is 0.
		/// </summary>
		public enum UtilityType {
			Energy, TrainingFacility, RecyclingCenter, LaunchPlatform, Spaceport, EMPSystem, Hopsital,
			CleanRoom, TestSite, Seaport, RailStation, WaterPurificationPlant, WindTunnel, VacuumChamber,
			SpaceLaser, SpaceElevator
		}

		public enum WorkerType {
			Astornaut, Robot, Centrifuge, Driller, Rover
		}

		/// <summary>
		/// Writes every RnDType name to System.Console back to back with no separator, giving
		/// BnNEnPCnCDnS on one line.
		/// </summary>
		public static void Cycle()
		{
			foreach (RnDType rndType in System.Enum.GetValues(typeof(RnDType)))
			{
				System.Console.Write(rndType);
			}
		}

		/// <summary>
		/// pType has no enum constraint, so a non-enum type argument makes Enum.GetValues throw
		/// ArgumentException. For an enum, the foreach cast unboxes each value, and the values are
		/// written without separators.
		/// </summary>
		public static void CycleEnum<pType>()
		{
			foreach (pType rndType in System.Enum.GetValues(typeof(pType)))
			{
				System.Console.Write(rndType);
			}
		}

		/// <summary>
		/// Enum.GetValues runs when this method is called, so a non-enum T throws ArgumentException
		/// at once, while Cast&lt;T&gt; yields lazily. Values come in ascending numeric order:
		/// GetValues&lt;ContractState&gt;() gives Red, Orange, Yellow, Green.
		/// </summary>
		public static IEnumerable<T> GetValues<T>()
		{
			return System.Enum.GetValues(typeof(T)).Cast<T>();
		}
    }
}
