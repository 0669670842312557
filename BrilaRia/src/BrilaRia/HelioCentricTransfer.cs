/*
 * Plans a circular transfer orbit in the horizontal XZ plane that carries a spacecraft from near a
 * start planet to where a moving target will be, and returns it as an Orbit together with the
 * target's travel time. CalculateTransferOrbit picks one of three paths by where the target's
 * orbit is centred: a target circling the origin, a moon whose parent is not the start planet, or
 * a body circling the start planet itself. Each path picks a transfer radius and places the
 * circle's centre so the craft lies on it. It then intersects that circle with the target's orbit
 * through CalculateIntersection and picks the point the target reaches first going forward.
 * Finally it sets the period so the craft reaches that point in the same time as the target.
 * Angles are measured in radians from +X about the relevant centre, from 0 up to 2π, and each
 * position is expected to sit at its orbit radius from the centre it is measured against.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BrilaRia
{
    /// <summary>
    /// Computes a circular transfer orbit in the XZ plane from the spacecraft to a target planet or
    /// moon, together with the target's travel time to the meeting point.
    /// </summary>
    public class HelioCentricTransfer : ITrasnferOrbit
    {

        /// <summary>
        /// Defaults to 1 and can be replaced through the constructor or GraviteConstant; within
        /// this class it is read only for the first period estimate of the origin-centred transfer.
        /// </summary>
        private float mGravitationalConstant = 1;

        public float GraviteConstant
        {
            get
            {
                return mGravitationalConstant;
            }
            set
            {
                mGravitationalConstant = value;
            }
        }

        public HelioCentricTransfer()
        {

        }

        public HelioCentricTransfer(float graviteConstant)
        {
            mGravitationalConstant = graviteConstant;
        }

        /// <summary>
        /// Passes the start planet's offset from its orbit centre and the offset from the craft to
        /// the start planet to TransferOrbitCalculator.IsTangentToOrbit, and returns its answer;
        /// the target orbit takes no part in the check.
        /// </summary>
        public bool IsManeuverPrerequisitesSatisfied(SgtSimpleOrbit pSpacecraftOrbit, SgtSimpleOrbit pStartPlanetOrbit, SgtSimpleOrbit pTargetPlanetOrbit)
        {

            return TransferOrbitCalculator.IsTangentToOrbit(pStartPlanetOrbit.transform.position - pStartPlanetOrbit.Center.position,
                pStartPlanetOrbit.transform.position - pSpacecraftOrbit.transform.position);
        }

        public Orbit CalculateTransferOrbit(SgtSimpleOrbit spacecraftorbit, SgtSimpleOrbit startplanetorbit, SgtSimpleOrbit targetplanetorbit, Vector3 spacecraftpos, Vector3 startplanetpos, Vector3 targetplanetpos)
        {
            // A target whose centre is not at the origin orbits some other body; a centre at the
            // origin is treated as orbiting the Sun.
            if(targetplanetorbit.Center.position != Vector3.zero)
            {

                // A centre away from the start planet means the target is a moon of some other
                // planet. Otherwise the target circles the start planet itself and the
                // interplanetary path handles it.
                if(startplanetorbit.transform.position != targetplanetorbit.Center.position)
                {

                    return CalculateMoonTransferOrbit(spacecraftorbit, startplanetorbit, targetplanetorbit, spacecraftpos, startplanetpos, targetplanetpos);
                }

                return CalculateInterplanetaryTransferOrbit(spacecraftorbit, startplanetorbit, targetplanetorbit, spacecraftpos, startplanetpos, targetplanetpos);
            }

            // Direction from the start planet's orbit centre to the craft; the transfer centre is
            // placed back along it below.
            Vector3 _StartToSpaceCraftNormal = spacecraftpos - startplanetorbit.Center.position;
            // The transfer radius is the mean of the orbits, nudged outward by 10% of the target
            // radius when moving outward and inward otherwise.
            float _TransferOrbitRadius = (spacecraftorbit.Radius + targetplanetorbit.Radius + startplanetorbit.Radius) / 2;

            // For example, radii of 2 for the craft, 10 for the start planet and 20 for the target
            // give (2 + 20 + 10) / 2 = 16, and because 10 < 20 this becomes 16 + 2 = 18.
            if (startplanetorbit.Radius < targetplanetorbit.Radius)
            {
                _TransferOrbitRadius += targetplanetorbit.Radius * 0.1f;
            }
            else
            {
                _TransferOrbitRadius -= targetplanetorbit.Radius * 0.1f;
            }

            // Only a first estimate; the assignment near the end of the method replaces it with a
            // period derived from the target's timing.
            float _TransferOrbitPeriod = TransferOrbitCalculator.CalculateTransferOrbitPeroid(_TransferOrbitRadius, mGravitationalConstant);

            // The orbit centre lies one radius back from the spacecraft along the
            // start-planet-to-craft direction, so the craft sits on the new circle.
            Vector3 _SpaceCraftInTransferOrbitPos = spacecraftpos - Vector3.Normalize(_StartToSpaceCraftNormal) * _TransferOrbitRadius;

            // Null when the circles do not overlap by more than one unit: there is then no
            // transfer orbit to the target.
            List<Vector3> _IntersectionList = CalculateIntersection(_SpaceCraftInTransferOrbitPos, _TransferOrbitRadius
                , targetplanetorbit.Center.position, targetplanetorbit.Radius);
            if (_IntersectionList == null)
                return null;

            /***** calculate intersection *****/
            float _AngleRad1 = Mathf.Sign(_IntersectionList[0].z) >= 0 ?
                Mathf.Acos(_IntersectionList[0].x / targetplanetorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_IntersectionList[0].x / targetplanetorbit.Radius);

            // Turns a point on the target orbit into an angle about the origin. Acos(x / r) covers
            // 0 to π, and a negative z mirrors it to 2π minus that. Mathf.Sign returns 1 for zero,
            // so z = 0 counts as the upper half. A point off the orbit radius would feed Acos a
            // value outside -1..1 and give NaN.
            float _AngleRad2 = Mathf.Sign(_IntersectionList[1].z) >= 0 ?
                Mathf.Acos(_IntersectionList[1].x / targetplanetorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_IntersectionList[1].x / targetplanetorbit.Radius);

            Vector3 _TargetPlanetPos = targetplanetpos;
            // Measured about the origin, which matches this branch, where the target's orbit
            // centre is exactly zero.
            float _TargetPlanetPosAngle = Mathf.Sign(_TargetPlanetPos.z) >= 0 ?
                Mathf.Acos(_TargetPlanetPos.x / targetplanetorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_TargetPlanetPos.x / targetplanetorbit.Radius);

            // Intersections at t+1
            if (_AngleRad1 < _TargetPlanetPosAngle)
                _AngleRad1 += 2 * Mathf.PI;

            // Unwrapping puts both intersections at or ahead of the target. For example, with the
            // target at 5.0 and intersections at 1.0 and 5.5, the first becomes 7.28 while 5.5
            // stays, so 5.5 is the one reached first.
            if (_AngleRad2 < _TargetPlanetPosAngle)
                _AngleRad2 += 2 * Mathf.PI;

            // The smaller unwrapped angle is the intersection the target meets first while its
            // angle grows.
            Vector3 _NextPosIntersection = _AngleRad1 < _AngleRad2 ? _IntersectionList[0] : _IntersectionList[1];

            // Recomputes the chosen point's angle and unwraps it the same way, so its difference
            // from the target angle falls between 0 and 2π.
            float _NextPosIntersectionAngle = Mathf.Sign(_NextPosIntersection.z) >= 0 ?
                Mathf.Acos(_NextPosIntersection.x / targetplanetorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_NextPosIntersection.x / targetplanetorbit.Radius);

            if (_NextPosIntersectionAngle < _TargetPlanetPosAngle)
            {
                _NextPosIntersectionAngle += 2 * Mathf.PI;
            }


            /***** calculate intersection *****/

            float _TargetPlanetAngularVelocity = (2 * Mathf.PI * targetplanetorbit.Radius) / targetplanetorbit.Period;

            // Arc length ahead of the target divided by its speed gives the target's time to reach
            // the intersection.
            float _TargetPlanetTraveltime = ((_NextPosIntersectionAngle - _TargetPlanetPosAngle) % (2 * Mathf.PI) * targetplanetorbit.Radius) / _TargetPlanetAngularVelocity;

            // The craft's angle about the transfer centre, so the division uses the transfer
            // radius rather than a planet radius.
            Vector3 _SpaceCraftPos = spacecraftpos;
            float _SpaceCraftPosAngle = Mathf.Sign(_SpaceCraftPos.z - _SpaceCraftInTransferOrbitPos.z) >= 0 ?
                Mathf.Acos((_SpaceCraftPos.x - _SpaceCraftInTransferOrbitPos.x) / _TransferOrbitRadius) : (2 * Mathf.PI) - Mathf.Acos((_SpaceCraftPos.x - _SpaceCraftInTransferOrbitPos.x) / _TransferOrbitRadius);

            float _IntersectionAngle = Mathf.Sign(_NextPosIntersection.z - _SpaceCraftInTransferOrbitPos.z) >= 0 ?
                Mathf.Acos((_NextPosIntersection.x - _SpaceCraftInTransferOrbitPos.x) / _TransferOrbitRadius) : (2 * Mathf.PI) - Mathf.Acos((_NextPosIntersection.x - _SpaceCraftInTransferOrbitPos.x) / _TransferOrbitRadius);

            // Puts the meeting point ahead of the craft so the flown arc is the forward angle. If
            // the two angles are equal, the arc is zero and the period below becomes infinity, or
            // NaN when the travel time is also zero.
            if (_IntersectionAngle < _SpaceCraftPosAngle)
                _IntersectionAngle += 2 * Mathf.PI;

            // Scales the time spent on the arc up to a full turn, so the craft arrives when the
            // target does. For example, a quarter-turn arc taking 10 seconds gives a period of 40.
            _TransferOrbitPeriod = ((2 * Mathf.PI * _TransferOrbitRadius) / ((_IntersectionAngle - _SpaceCraftPosAngle) % (2 * Mathf.PI) * _TransferOrbitRadius)) * _TargetPlanetTraveltime;

            // Passes the transfer centre, period, radius, the craft's start angle on the circle,
            // the meeting point and the target's travel time, made non-negative with Mathf.Abs.
            return new Orbit(_SpaceCraftInTransferOrbitPos, _TransferOrbitPeriod, _TransferOrbitRadius
                , _SpaceCraftPosAngle, _NextPosIntersection, Mathf.Abs(_TargetPlanetTraveltime));

        }

        /// <summary>
        /// Works in two stages. It first times the moon's parent planet to a meeting point on the
        /// parent's orbit. It then predicts where the moon will be around that point and builds a
        /// second circle through the craft and that predicted position. The first circle only
        /// supplies the meeting point and travel time; the returned orbit uses the second radius
        /// and centre.
        /// </summary>
        public Orbit CalculateMoonTransferOrbit(SgtSimpleOrbit spacecraftorbit, SgtSimpleOrbit startplanetorbit, SgtSimpleOrbit targetmoonorbit, Vector3 spacecraftpos, Vector3 startplanetpos, Vector3 targetmoonpos)
        {

            /**** Calculating the moon travel time ****/

            SgtSimpleOrbit _TargetPlanetOrbit = targetmoonorbit.Center.GetComponent<SgtSimpleOrbit>();
            // Starts as the parent planet's current position and is replaced below when time has
            // passed since the craft's last action.
            Vector3 _TargetMoonCenter = targetmoonorbit.Center.position;
            // Seconds since the craft's last action. After more than a second, the moon's parent
            // is advanced along its orbit by that time.
            float _TargetMoonTime = (float)DateTime.Now.Subtract(spacecraftorbit.transform.GetComponent<SpaceObjectComponent>().SpaceObjectXML.LastActionTime).TotalSeconds;

            // An elapsed time of one second or less leaves the parent at its current position.
            if (_TargetMoonTime > 1) //seconds
            {

                SgtSimpleOrbit _TargetMoonCenterAsOrbit = targetmoonorbit.Center.transform.GetComponent<SgtSimpleOrbit>();

                float _TargetMoonAngularVelocity = (2 * Mathf.PI * _TargetMoonCenterAsOrbit.Radius) / _TargetMoonCenterAsOrbit.Period;
                float _TargetMoonDistance = _TargetMoonTime * _TargetMoonAngularVelocity;
                // Speed times elapsed time over radius equals elapsed time times 2π over period.
                // With a period of 100 and 25 seconds elapsed, the parent advances π/2.
                float _TargetMoonAddtionalTraveledAngle = _TargetMoonDistance / _TargetMoonCenterAsOrbit.Radius;
                // The angle is taken from the parent's raw x and z, which places its orbit around
                // the origin.
                float _TargetMovCurrentAngle = Mathf.Sign(_TargetMoonCenterAsOrbit.transform.position.z) >= 0 ?
                    Mathf.Acos(_TargetMoonCenterAsOrbit.transform.position.x / _TargetMoonCenterAsOrbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_TargetMoonCenterAsOrbit.transform.position.x / _TargetMoonCenterAsOrbit.Radius);

                //move the target center regardless of the target moon for simplicity
                float _TargetMoonNewAngleRad = _TargetMovCurrentAngle + _TargetMoonAddtionalTraveledAngle;
                // The advanced position is rebuilt on that origin-centred circle, with y set to 0.
                Vector3 _NewTargetMovCurrentPos = new Vector3(_TargetMoonCenterAsOrbit.Radius * Mathf.Cos(_TargetMoonNewAngleRad), 0, _TargetMoonCenterAsOrbit.Radius * Mathf.Sin(_TargetMoonNewAngleRad));
                _TargetMoonCenter = _NewTargetMovCurrentPos;
            }


            /***** Calculate intersections ******/
            Vector3 _StartToSpaceCraftNormal = spacecraftpos - startplanetorbit.Center.position;
            // Same radius rule as the origin-centred path, but sized against the parent planet's
            // orbit rather than the moon's.
            float _TransferOrbitRadius = (spacecraftorbit.Radius + _TargetPlanetOrbit.Radius + startplanetorbit.Radius) / 2;

            if (startplanetorbit.Radius < _TargetPlanetOrbit.Radius)
            {
                _TransferOrbitRadius += _TargetPlanetOrbit.Radius * 0.1f;
            }
            else
            {
                _TransferOrbitRadius -= _TargetPlanetOrbit.Radius * 0.1f;
            }

            Vector3 _SpaceCraftInTransferOrbitPos = spacecraftpos - Vector3.Normalize(_StartToSpaceCraftNormal) * _TransferOrbitRadius;

            // Intersects with the parent's orbit about that orbit's own centre, not about the
            // advanced position computed above.
            List<Vector3> _IntersectionList = CalculateIntersection(_SpaceCraftInTransferOrbitPos, _TransferOrbitRadius
                , _TargetPlanetOrbit.Center.position, _TargetPlanetOrbit.Radius);
            if (_IntersectionList == null)
                return null;

            /***** calculate Intersections *****/
            float _AngleRad1 = Mathf.Sign(_IntersectionList[0].z) >= 0 ?
                Mathf.Acos(_IntersectionList[0].x / _TargetPlanetOrbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_IntersectionList[0].x / _TargetPlanetOrbit.Radius);

            float _AngleRad2 = Mathf.Sign(_IntersectionList[1].z) >= 0 ?
                Mathf.Acos(_IntersectionList[1].x / _TargetPlanetOrbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_IntersectionList[1].x / _TargetPlanetOrbit.Radius);

            // Reads the parent's angle from the advanced position when the correction ran, so the
            // travel time below counts from there.
            Vector3 _TargetMoonPos = _TargetMoonCenter;
            float _TargetMoonPosAngle = Mathf.Sign(_TargetMoonPos.z) >= 0 ?
                Mathf.Acos(_TargetMoonPos.x / _TargetPlanetOrbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_TargetMoonPos.x / _TargetPlanetOrbit.Radius);

            // Intersections at t+1
            if (_AngleRad1 < _TargetMoonPosAngle)
                _AngleRad1 += 2 * Mathf.PI;

            if (_AngleRad2 < _TargetMoonPosAngle)
                _AngleRad2 += 2 * Mathf.PI;

            Vector3 _NextPosIntersection = _AngleRad1 < _AngleRad2 ? _IntersectionList[0] : _IntersectionList[1];

            float _NextPosIntersectionAngle = Mathf.Sign(_NextPosIntersection.z) >= 0 ?
                Mathf.Acos(_NextPosIntersection.x / _TargetPlanetOrbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_NextPosIntersection.x / _TargetPlanetOrbit.Radius);

            if (_NextPosIntersectionAngle < _TargetMoonPosAngle)
            {
                _NextPosIntersectionAngle += 2 * Mathf.PI;

            }


            /***** Calculate Intersections ntersection *****/

            float _TargetMoonAngularVelocity1 = (2 * Mathf.PI * _TargetPlanetOrbit.Radius) / _TargetPlanetOrbit.Period;

            // Time for the parent to reach the meeting point; the moon stage reuses it as how long
            // the moon keeps circling its parent.
            float _TargetMoonTraveltime = ((_NextPosIntersectionAngle - _TargetMoonPosAngle) % (2 * Mathf.PI) * _TargetPlanetOrbit.Radius) / _TargetMoonAngularVelocity1;

            float _TargetMoonAngularVelocity2 = (2 * Mathf.PI * targetmoonorbit.Radius) / targetmoonorbit.Period;
            // Distance the moon covers around its parent in that time; dividing it by the moon's
            // radius below turns it into an added angle.
            float _TargetMoon2TraveledDistance = _TargetMoonAngularVelocity2 * _TargetMoonTraveltime;

            Vector3 _TargetMoonOwnPos = targetmoonpos;
            // Measured about the moon's current centre, which is the parent's position before any
            // advance.
            float _TargetMoonPosAngle2 = Mathf.Sign(_TargetMoonOwnPos.z - targetmoonorbit.Center.position.z) >= 0 ?
                Mathf.Acos((_TargetMoonOwnPos.x - targetmoonorbit.Center.position.x) / targetmoonorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos((_TargetMoonOwnPos.x - targetmoonorbit.Center.position.x) / targetmoonorbit.Radius);

            // The moon's angle after the travel time, wrapped to one turn and then unwrapped so it
            // never falls behind the start angle.
            float _TargetMoonPosAngle3 = ((_TargetMoonPosAngle2 + _TargetMoon2TraveledDistance / targetmoonorbit.Radius)) % (2 * Mathf.PI);
            if (_TargetMoonPosAngle3 < _TargetMoonPosAngle2)
                _TargetMoonPosAngle3 += 2 * Mathf.PI;

            // Places the moon around the meeting point, where the parent will be, at the predicted
            // angle with y set to 0.
            Vector3 _NewMoonTargetPos = new Vector3(_NextPosIntersection.x + targetmoonorbit.Radius * Mathf.Cos(_TargetMoonPosAngle3), 0,
                _NextPosIntersection.z + targetmoonorbit.Radius * Mathf.Sin(_TargetMoonPosAngle3));

            // Distance from the origin to the predicted moon position; it stands in for a target
            // orbit radius in the rule below.
            float _NewDistance = Vector3.Distance(Vector3.zero, _NewMoonTargetPos);

            // For example, a craft radius of 2, a start radius of 10 and a predicted distance of
            // 22 give 17. That becomes 17 + 2.2 = 19.2 when the start planet's radius is below the
            // parent's.
            float _Radius2 = (spacecraftorbit.Radius + _NewDistance + startplanetorbit.Radius) / 2;

            if (startplanetorbit.Radius < _TargetPlanetOrbit.Radius)
            {
                _Radius2 += _NewDistance * 0.1f;
            }
            else
            {
                _Radius2 -= _NewDistance * 0.1f;
            }

            // Both circles use _Radius2, and the intersection nearer the origin becomes the
            // transfer orbit centre.
            List<Vector3> _intersections = CalculateIntersection(spacecraftpos, _Radius2, _NewMoonTargetPos, _Radius2);

            Vector3 __SpaceCraftInTransferOrbitPos;

            // Each intersection point lies one _Radius2 from both the craft and the predicted
            // moon, so either could serve as the centre; the one nearer the origin is kept.
            if (Vector3.Distance(_intersections[0], Vector3.zero) < Vector3.Distance(_intersections[1], Vector3.zero))
                __SpaceCraftInTransferOrbitPos = _intersections[0];
            else
                __SpaceCraftInTransferOrbitPos = _intersections[1];

            Vector3 __SpaceCraftPos = spacecraftpos;

            // Angles of the craft and the predicted moon about the chosen centre. Both lie at
            // _Radius2 from it, which keeps the Acos arguments within range.
            float __SpaceCraftPosAngle = Mathf.Sign(__SpaceCraftPos.z - __SpaceCraftInTransferOrbitPos.z) >= 0 ?
                Mathf.Acos((__SpaceCraftPos.x - __SpaceCraftInTransferOrbitPos.x) / _Radius2) : (2 * Mathf.PI) - Mathf.Acos((__SpaceCraftPos.x - __SpaceCraftInTransferOrbitPos.x) / _Radius2);

            float __IntersectionAngle = Mathf.Sign(_NewMoonTargetPos.z - __SpaceCraftInTransferOrbitPos.z) >= 0 ?
                Mathf.Acos((_NewMoonTargetPos.x - __SpaceCraftInTransferOrbitPos.x) / _Radius2) : (2 * Mathf.PI) - Mathf.Acos((_NewMoonTargetPos.x - __SpaceCraftInTransferOrbitPos.x) / _Radius2);

            if (__IntersectionAngle < __SpaceCraftPosAngle)
                __IntersectionAngle += 2 * Mathf.PI;

            // Same scaling as the origin-centred path, but using the parent's travel time, so the
            // craft reaches the predicted moon position as the parent reaches the meeting point.
            float __TransferOrbitPeriod = ((2 * Mathf.PI * _Radius2) / ((__IntersectionAngle - __SpaceCraftPosAngle) % (2 * Mathf.PI) * _Radius2)) * _TargetMoonTraveltime;


            // The predicted moon position is returned as the meeting point.
            return new Orbit(__SpaceCraftInTransferOrbitPos, __TransferOrbitPeriod, _Radius2
                 , __SpaceCraftPosAngle, _NewMoonTargetPos, Mathf.Abs(_TargetMoonTraveltime));
        }

        /// <summary>
        /// Handles a target circling the start planet. The circle is sized from the craft's and
        /// target's radii only, and each target angle is measured about the target's orbit centre
        /// rather than the origin.
        /// </summary>
        public Orbit CalculateInterplanetaryTransferOrbit(SgtSimpleOrbit spacecraftorbit, SgtSimpleOrbit startplanetorbit, SgtSimpleOrbit targetobjectorbit, Vector3 spacecraftpos, Vector3 startplanetpos, Vector3 targetobjectpos)
        {
            Vector3 _TargetObjectCenter = targetobjectorbit.Center.position;

            Vector3 _StartToSpaceCraft = spacecraftpos - startplanetpos;
            // For example, a craft radius of 4 and a target radius of 10 give 7, and because 4 <
            // 10 this becomes 7 + 1 = 8.
            float _Radius1 = (spacecraftorbit.Radius + targetobjectorbit.Radius) / 2;

            if (spacecraftorbit.Radius < targetobjectorbit.Radius)
            {
                _Radius1 += targetobjectorbit.Radius * 0.1f;
            }
            else
            {
                _Radius1 -= targetobjectorbit.Radius * 0.1f;
            }

            // Same elapsed-time correction as in CalculateMoonTransferOrbit, here moving the
            // centre the target circles.
            float _SecondsSinceLastAction = (float)DateTime.Now.Subtract(spacecraftorbit.transform.GetComponent<SpaceObjectComponent>().SpaceObjectXML.LastActionTime).TotalSeconds;
            if (_SecondsSinceLastAction > 1) //seconds
            {
                SgtSimpleOrbit _TargetCenterAsOrbit = targetobjectorbit.Center.transform.GetComponent<SgtSimpleOrbit>();

                float _TargetCenterAngularVelocity = (2 * Mathf.PI * _TargetCenterAsOrbit.Radius) / _TargetCenterAsOrbit.Period;
                float _TargetCenterDistance = _SecondsSinceLastAction * _TargetCenterAngularVelocity;
                float _TargetCenterAddtionalTraveledAngle = _TargetCenterDistance / _TargetCenterAsOrbit.Radius;
                float _TargetCenterCurrentAngle = Mathf.Sign(_TargetCenterAsOrbit.transform.position.z) >= 0 ?
                    Mathf.Acos(_TargetCenterAsOrbit.transform.position.x / _TargetCenterAsOrbit.Radius) : (2 * Mathf.PI) - Mathf.Acos(_TargetCenterAsOrbit.transform.position.x / _TargetCenterAsOrbit.Radius);

                //move the target center regardless of the target moon for simplicity
                float _TargetCenterNewAngleRad = _TargetCenterCurrentAngle + _TargetCenterAddtionalTraveledAngle;
                Vector3 _NewTargetCurrentPos = new Vector3(_TargetCenterAsOrbit.Radius * Mathf.Cos(_TargetCenterNewAngleRad), 0, _TargetCenterAsOrbit.Radius * Mathf.Sin(_TargetCenterNewAngleRad));
                _TargetObjectCenter = _NewTargetCurrentPos;
            }
            // Uses the direction from the passed start planet position to the craft, where the
            // origin-centred path uses the start planet's orbit centre.
            Vector3 _SpaceCraftInTransferOrbit2Pos = spacecraftpos - Vector3.Normalize(_StartToSpaceCraft) * _Radius1;

            // Intersects with the target's orbit drawn around the possibly advanced centre.
            List<Vector3> _IntersectionList = CalculateIntersection(_SpaceCraftInTransferOrbit2Pos, _Radius1
             , _TargetObjectCenter, targetobjectorbit.Radius);
            if (_IntersectionList == null)
                return null;

            /***** calculate intersection *****/
            float _AngleRad1 = Mathf.Sign(_IntersectionList[0].z - _TargetObjectCenter.z) >= 0 ?
                Mathf.Acos((_IntersectionList[0].x - _TargetObjectCenter.x) / targetobjectorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos((_IntersectionList[0].x - _TargetObjectCenter.x) / targetobjectorbit.Radius);

            // Offsets from that centre make these angles relative to the target's own orbit; the
            // same centre is used for every angle up to the travel time.
            float _AngleRad2 = Mathf.Sign(_IntersectionList[1].z - _TargetObjectCenter.z) >= 0 ?
                Mathf.Acos((_IntersectionList[1].x - _TargetObjectCenter.x) / targetobjectorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos((_IntersectionList[1].x - _TargetObjectCenter.x) / targetobjectorbit.Radius);

            Vector3 _TargetObjectPos = targetobjectpos;
            float _TargetObjectPosAngle = Mathf.Sign(_TargetObjectPos.z - _TargetObjectCenter.z) >= 0 ?
                Mathf.Acos((_TargetObjectPos.x - _TargetObjectCenter.x) / targetobjectorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos((_TargetObjectPos.x - _TargetObjectCenter.x) / targetobjectorbit.Radius);

            // Intersections at t+1
            if (_AngleRad1 < _TargetObjectPosAngle)
                _AngleRad1 += 2 * Mathf.PI;

            if (_AngleRad2 < _TargetObjectPosAngle)
                _AngleRad2 += 2 * Mathf.PI;

            Vector3 _NextPosIntersection = _AngleRad1 < _AngleRad2 ? _IntersectionList[0] : _IntersectionList[1];

            float _NextPosIntersectionAngle = Mathf.Sign(_NextPosIntersection.z - _TargetObjectCenter.z) >= 0 ?
                Mathf.Acos((_NextPosIntersection.x - _TargetObjectCenter.x) / targetobjectorbit.Radius) : (2 * Mathf.PI) - Mathf.Acos((_NextPosIntersection.x - _TargetObjectCenter.x) / targetobjectorbit.Radius);

            if (_NextPosIntersectionAngle < _TargetObjectPosAngle)
                _NextPosIntersectionAngle += 2 * Mathf.PI;

            // Same arc-over-speed timing as the origin-centred path, with the arc taken about the
            // target's centre.
            float _TargetObjectAngularVelocity = (2 * Mathf.PI * targetobjectorbit.Radius) / targetobjectorbit.Period;

            float _TargetObjectTraveltime = ((_NextPosIntersectionAngle - _TargetObjectPosAngle) % (2 * Mathf.PI) * targetobjectorbit.Radius) / _TargetObjectAngularVelocity;

            Vector3 _SpaceCraftPos = spacecraftpos;
            float _SpaceCraftPosAngle = Mathf.Sign(_SpaceCraftPos.z - _SpaceCraftInTransferOrbit2Pos.z) >= 0 ?
                Mathf.Acos((_SpaceCraftPos.x - _SpaceCraftInTransferOrbit2Pos.x) / _Radius1) : (2 * Mathf.PI) - Mathf.Acos((_SpaceCraftPos.x - _SpaceCraftInTransferOrbit2Pos.x) / _Radius1);

            float _IntersectionAngle = Mathf.Sign(_NextPosIntersection.z - _SpaceCraftInTransferOrbit2Pos.z) >= 0 ?
                Mathf.Acos((_NextPosIntersection.x - _SpaceCraftInTransferOrbit2Pos.x) / _Radius1) : (2 * Mathf.PI) - Mathf.Acos((_NextPosIntersection.x - _SpaceCraftInTransferOrbit2Pos.x) / _Radius1);

            if (_IntersectionAngle < _SpaceCraftPosAngle)
                _IntersectionAngle += 2 * Mathf.PI;

            // Scales the arc time up to a full turn, so the craft arrives at the meeting point
            // when the target does.
            float _TransferOrbitPeriod = ((2 * Mathf.PI * _Radius1) / ((_IntersectionAngle - _SpaceCraftPosAngle) % (2 * Mathf.PI) * _Radius1)) * _TargetObjectTraveltime;

            return new Orbit(_SpaceCraftInTransferOrbit2Pos, _TransferOrbitPeriod, _Radius1
                , _SpaceCraftPosAngle, _NextPosIntersection, Mathf.Abs(_TargetObjectTraveltime));
        }

        /// <summary>
        /// Lengthens the period by adding the target period each loop until the speed is feasible.
        /// It restores the previous period if the speed drops to escape velocity or below.
        /// </summary>
        private float CheckTransferOrbitPeriod(string startPlanet, float TransferOrbitPeriod, float TransferOrbitRadius, float TargetPlanetPeriod, float SpaceCraftAngle)
        {
            // Speed is circumference over period; for example, a radius of 10 and a period of 20
            // give π.
            float _SpaceCraftSpeed = (2 * Mathf.PI / TransferOrbitPeriod) * TransferOrbitRadius;
            float _PlanetEscapeVelocity = GetEscapeVelocity(startPlanet);

            // The loop runs only when the first speed fails the feasibility test while still above
            // the escape value. A speed already at or below that value returns the period
            // unchanged.
            if (!IsTheVelocityFeasible(_SpaceCraftSpeed, TransferOrbitRadius, _PlanetEscapeVelocity) && _SpaceCraftSpeed > _PlanetEscapeVelocity)
            {
                do
                {
                    // Each pass lengthens the period by TargetPlanetPeriod * 360 /
                    // SpaceCraftAngle, with the angle in degrees. For a period of 100, an angle of
                    // 90 and a target period of 50, the arc time of 25 becomes 75 and the period
                    // becomes 300.
                    float _PeriodFactor = TransferOrbitPeriod / 360 * SpaceCraftAngle;
                    _PeriodFactor += TargetPlanetPeriod;
                    float _OriPeroid = TransferOrbitPeriod;
                    TransferOrbitPeriod = (_PeriodFactor / SpaceCraftAngle) * 360;

                    _SpaceCraftSpeed = (2 * Mathf.PI / TransferOrbitPeriod) * TransferOrbitRadius;

                    if (_SpaceCraftSpeed <= _PlanetEscapeVelocity)
                    {
                        TransferOrbitPeriod = _OriPeroid;
                        break;
                    }

                } while (!IsTheVelocityFeasible(_SpaceCraftSpeed, TransferOrbitRadius, _PlanetEscapeVelocity));
            }

            return TransferOrbitPeriod;
        }

        /// <summary>
        /// Every planet name yields the same fixed value.
        /// </summary>
        private float GetEscapeVelocity(string planet)
        {
            return 11.6f;
        }

        private float CalculateOrbitVelocity(float pRadius, float pGM)
        {
            // Algebraically equal to sqrt(GM / r), the circular orbit speed.
            return Mathf.Sqrt(2 * (pGM / pRadius - (pGM / (2 * pRadius))));
        }

        /// <summary>
        /// The transfer speed counts as feasible when it lies between the third argument and the
        /// circular orbit speed at the scaled radius, both bounds inclusive. The caller fills the
        /// third argument with the escape value.
        /// </summary>
        private bool IsTheVelocityFeasible(float pTransferSpeed, float pRadius, float pSpacecraftSpeed)
        {
            // The radius is scaled by the solar system's distance ratio before the speed is
            // computed.
            float _SpaceCraftOrbitSpeed = CalculateOrbitVelocity(pRadius * PlanetConfiguration.SolarSystem().DistanceRadiusRatio,
                PlanetConfiguration.SolarSystem().SolarStar.GraviteConstant);

            return (_SpaceCraftOrbitSpeed >= pTransferSpeed && pTransferSpeed >= pSpacecraftSpeed);
        }

        /// <summary>
        /// Forwards to TransferOrbitCalculator.CalculatePosition; currentDistance takes no part in
        /// the result.
        /// </summary>
        public Vector3 CalculatePosition(float orbitPeriod, float orbitDistance, float inclination, Vector3 centerPosition, float TansferOrbitAngle, float currentDistance)
        {
            return TransferOrbitCalculator.CalculatePosition(orbitPeriod, orbitDistance, inclination, centerPosition, TansferOrbitAngle);
        }

        /// <summary>
        /// Intersects two circles in the XZ plane and returns their two crossing points, or null
        /// when they do not cross.
        /// </summary>
        private List<Vector3> CalculateIntersection(Vector3 pCenter, float pRadius, Vector3 pTargetCenter, float pTargetRadius)
        {
            List<Vector3> _Intersection = null;

            float _CentralDistance = Vector3.Distance(pCenter, pTargetCenter);

            float _Overlap = 0;
            // Overlap is the centre distance minus the difference of the radii.
            if (pRadius > pTargetRadius)
            {
                _Overlap = _CentralDistance + pTargetRadius - pRadius;
            }
            else if (pRadius <= pTargetRadius)
            {
                _Overlap = _CentralDistance + pRadius - pTargetRadius;
            }

            // An overlap above 1 keeps one circle from sitting inside the other, and the second
            // test keeps them from lying apart. Together they force the centre distance above 1,
            // so the divisions below never see zero. Example: centres 10 apart with radii 8 and 6
            // give an overlap of 10 + 6 - 8 = 8, and 10 < 14.
            if (_Overlap > 1 && _CentralDistance < pRadius + pTargetRadius)
            {
                _Intersection = new List<Vector3>(2);

                // d is the distance from the target centre to the chord midpoint, and h is half
                // the chord length.
                float d = (Mathf.Pow(_CentralDistance, 2) - Mathf.Pow(pRadius, 2) + Mathf.Pow(pTargetRadius, 2)) / (2 * _CentralDistance);
                // Steps d from the target centre toward pCenter. In the example, with pRadius 8
                // and pTargetRadius 6, d = (100 - 64 + 36) / 20 = 3.6.
                Vector3 _IntermediatePoint = pTargetCenter - Vector3.Normalize(pTargetCenter - pCenter) * d;


                // In the example, h = sqrt(36 - 12.96) = 4.8, so the two points sit 4.8 on either
                // side of the chord midpoint.
                float h = Mathf.Sqrt(Mathf.Pow(pTargetRadius, 2) - Mathf.Pow(d, 2));
                // A perpendicular in the horizontal plane, so the intersection points are assumed
                // to lie in XZ.
                Vector3 _Perpendicular = Vector3.Cross((pTargetCenter - _IntermediatePoint), Vector3.up).normalized;


                // The points are added in this order, so callers can index [0] and [1] whenever
                // the list is not null.
                Vector3 p1 = _IntermediatePoint - _Perpendicular * h;
                Vector3 p2 = _IntermediatePoint + _Perpendicular * h;

                _Intersection.Add(p1);
                _Intersection.Add(p2);
            }

            return _Intersection;
        }
    }
}
