using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// A transfer orbit strategy that TransferOrbitCalculator holds (TransferOrbit);
    /// HelioCentricTransfer is the one the game uses.
    /// </summary>
    public interface ITrasnferOrbit
    {
        float GraviteConstant { get; set; }

        bool IsManeuverPrerequisitesSatisfied(SgtSimpleOrbit pSpacecraftOrbit, SgtSimpleOrbit pStartPlanetOrbit, SgtSimpleOrbit pTargetPlanetOrbit);

        Orbit CalculateTransferOrbit(SgtSimpleOrbit spacecraftorbit, SgtSimpleOrbit startplanetorbit, SgtSimpleOrbit targetplanetorbit, Vector3 spacecraftpos, Vector3 startplanetpos, Vector3 targetplanetpos);

        Vector3 CalculatePosition(float orbitPeriod, float orbitDistance, float inclination, Vector3 centerPosition, float TansferOrbitAngle, float currentDistance);
    }
}
