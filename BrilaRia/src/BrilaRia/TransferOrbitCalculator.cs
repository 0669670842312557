using UnityEngine;

namespace BrilaRia{
	/// <summary>
	/// Transfer orbit calculator. This class is used for calcualte the transfer orbit from between current positoin and the wanted position. 
	/// </summary>
	public class TransferOrbitCalculator  {

		/// <summary>
		/// The strategy.Different strategy will lead to the totally different calculation result.  
		/// </summary>
		public enum TransferStrategy{ 
			//Basic Transfer Strategy for solar system, Hoffmann transfer is used. 
			HelioCentricTransferOrbit, 
			StaticTransferOrbit,
			FollowTransferTrajector
		}


		/// <summary>
		/// Float value is one astronomical unit in kilometres; the double value is the same length
		/// in metres.
		/// </summary>
		public static float AU = 149597870f;
		public static double AUdouble = 149597870700d;

		/// <summary>
		/// The transfer orbit. 
		/// </summary>
		ITrasnferOrbit transferOrbit;
		public TransferOrbitCalculator(TransferStrategy strategy ){ 
			switch(strategy){
			case TransferStrategy.HelioCentricTransferOrbit:
				this.transferOrbit = new HelioCentricTransfer (PlanetConfiguration.SolarSystem ().SolarStar.GraviteConstant);
				break;
			case TransferStrategy.FollowTransferTrajector:
				break;
			case TransferStrategy.StaticTransferOrbit:
				break;
			default:
				break;
			}
		}
		public TransferOrbitCalculator(ITrasnferOrbit transferOrbit){ 
			this.transferOrbit = transferOrbit;
		}
		/// <summary>
		/// Determine weather the Target spacecraft's orbit is intersect with the target planet orbit 
		/// </summary>
		/// <param name="SpaceCraftOrbitRadius">Space craft orbit radius.</param>
		/// <param name="SpaceCraftOrbitCenter">Space craft orbit center.</param>
		/// <param name="TargetPlanetOrbitRadius">Target planet orbit radius.</param>
		/// <param name="TargetPlanetOrbitCenter">Target planet orbit center.</param>
		public static bool IsOrbitIntersected(float SpaceCraftOrbitRadius, Vector3 SpaceCraftOrbitCenter, float TargetPlanetOrbitRadius, Vector3 TargetPlanetOrbitCenter){ 
			float distance = Vector3.Distance (SpaceCraftOrbitCenter, TargetPlanetOrbitCenter);
			// Two circles meet only when the centre distance lies between the difference and the
			// sum of the radii; the extra 1 allows a small overlap tolerance.
			if (distance > SpaceCraftOrbitRadius + TargetPlanetOrbitRadius || distance < Mathf.Abs (SpaceCraftOrbitRadius - TargetPlanetOrbitRadius) - 1 ) { 
				return false;
			} else {
				return true;
			}
		}

		public static bool IsTangentToOrbit(Vector3 Target1, Vector3 Target2){ 
			float angle = Vector3.Angle (Target1, Target2);
			//This number is obtained by testing. Do not change it 
			if( Mathf.Abs(angle - 180) <= 4){
				return true;
			}else{
				return false;
			}
		}

		public static bool IsCrossToOrbit(Vector3 Target1, Vector3 Target2){ 
			
			float angle = Vector3.Angle (Target1, Target2);
			
			// Vectors within half a degree of perpendicular count as crossing.
			if( Mathf.Abs(angle - 90) <= 0.5f){
				return true;
			}else{
				return false;
			}
		}
		//Calculate actual target position 
		public static Vector3 CalculatePosition(float orbitPeriod, float orbitDistance, float inclination, Vector3 centerPosition, float TansferOrbitAngle) {
			// The angle is in radians with latitude 0, so the point lies on the XZ plane at
			// orbitDistance from the centre.
			var offset = PolarToCartesian(new Vector2(TansferOrbitAngle, 0)) * orbitDistance;
			var pos = offset + centerPosition;
			if (inclination == 0)
				return pos;
			
			// The offset from the centre is tilted by the inclination about the -X axis turned 90
			// degrees about Y, then the centre is added back.
			var result = Quaternion.AngleAxis(inclination, Quaternion.AngleAxis(90, Vector3.up) * -Vector3.right) * offset + centerPosition;
			return result;
		}
		//Calculate angular speed 
		public static float RadiansPerSecond(float period) {
			// A period of zero gives 0 instead of dividing by zero.
			if (!Mathf.Approximately(period, 0))
				return Mathf.PI * 2 / period;
			return 0.0f;
		}


		//Calculate the position to that center. 
		public static Vector3 PolarToCartesian(Vector2 longLat) {
			float temp = Mathf.Cos(longLat.y);
			return new Vector3(
				Mathf.Sin(longLat.x) * temp, Mathf.Sin(longLat.y),
				Mathf.Cos(longLat.x) * temp);
		}

		public static Vector2 CartesianToPolar(Vector3 xyz) {
			float x = Mathf.Atan2(xyz.x, xyz.z); // slightly out but ok
			// Latitude comes from the y share of the length, so a zero vector gives NaN.
			float y = Mathf.Asin(xyz.y / xyz.magnitude);
			return new Vector2(x, y);
		}

		public static float CalculateTransferOrbitPeroid(float radius, float GraviteConstant){ 
			// Kepler's third law on radius times DistanceRadiusRatio, then divided by 3600 so the
			// result is in hours if the inputs use seconds.
			return (2f * Mathf.PI * (Mathf.Sqrt( Mathf.Pow (radius * PlanetConfiguration.SolarSystem().DistanceRadiusRatio,3) / GraviteConstant))) / 3600;
		}

		public ITrasnferOrbit TransferOrbit {
			get {
				return this.transferOrbit;
			}
		}
	}
}
