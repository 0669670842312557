/*
 * Ties the launch scene's sky to the game clock. Start copies the current game date and time into
 * the sky component, sets its day length from the main menu's time ratio, and sets the water's
 * reflection once from the sun's height. Each frame, UpdateLights switches the scene lights off by
 * day and on by night, and a coroutine later takes latitude and longitude from the rocket on the
 * pad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    [RequireComponent(typeof(TOD_Sky))]
    [RequireComponent(typeof(TOD_Time))]
    public class SkyDomeController : MonoBehaviour
    {
        public Transform SceneLights;
        public Transform Sun;
        public Transform Water;
        private bool _LightsOn = true;

        private void Start()
        {
            DateTime lSetDate = MainMenuController.CurrentGameTime;
            GetComponent<TOD_Sky>().Cycle.Day = lSetDate.Day;
            GetComponent<TOD_Sky>().Cycle.Month = lSetDate.Month;
            GetComponent<TOD_Sky>().Cycle.Year = lSetDate.Year;
            // The hour is fractional; for example, 14:30 becomes 14.5.
            GetComponent<TOD_Sky>().Cycle.Hour = (float)lSetDate.TimeOfDay.TotalHours;

            StartCoroutine(SetTimeCoordinate());

            var lTimeRatio = MenuController.MainMenu.GetComponent<MainMenuController>().TimeRatio;
            // Day length is 60 divided by the ratio; for example, a ratio of 2 gives 30.
            GetComponent<TOD_Time>().DayLengthInMinutes = 60 / lTimeRatio;            
            GetComponent<TOD_Time>().ProgressDate = true;
            GetComponent<TOD_Time>().ProgressMoonPhase = true;

            // Manage Water Reflection!
            if (Water && Sun)
            {
                var lMaterial = Water.GetComponent<MeshRenderer>().material;
                var lSunPosition = Sun.localPosition.y >= 0 ? Sun.localPosition.y : 0;
                // Sun heights below 0 count as 0 and Lerp clamps above 1, so the power runs from
                // 0.02 to 0.12; for example, a height of 0.5 gives 0.07.
                var lCalcReflectPower = Mathf.Lerp(0f, .1f, lSunPosition) + .02f;

                lMaterial.SetFloat("_ReflectPower", lCalcReflectPower);
            }
        }

        private void Update()
        {
            UpdateLights();    
        }

        private void UpdateLights()
        {
            if (SceneLights)
            {
                // Lights go off for hours 6 to 17 inclusive and on outside them; _LightsOn, which
                // starts true, limits the child lookup to the frames where the state changes.
                var lHour = GetComponent<TOD_Sky>().Cycle.Hour;

                // Turn them off
                if (_LightsOn && lHour <= 17 && lHour >= 6)
                {
                    _LightsOn = false;
                    var lLights = SceneLights.GetComponentsInChildren<Light>();

                    foreach (var lLight in lLights)
                    {
                        lLight.enabled = false;
                    }
                }
                    //Turn them on
                else if (!_LightsOn)
                {
                    if (lHour > 17 || lHour < 6)
                    {
                        _LightsOn = true;
                        var lLights = SceneLights.GetComponentsInChildren<Light>();

                        foreach (var lLight in lLights)
                        {
                            lLight.enabled = true;
                        }
                    }
                }
            }
        }

        private IEnumerator SetTimeCoordinate()
        {
            // Once a rocket is on the pad, its Coordinates give latitude then longitude, unless
            // its status is MissingRocket.
            yield return new WaitUntil(() => MenuController.LaunchMenuController.RocketOnPad != null);

            var lRocket = MenuController.LaunchMenuController.RocketOnPad;
            var lXml = lRocket.GetComponent<SpaceObjectComponent>().SpaceObjectXML;

            if (lRocket.RocketStatus != RocketLaunchController.RocketStatusEnum.MissingRocket)
            {
                GetComponent<TOD_Sky>().Cycle.Latitude = lXml.Coordinates[0];
                GetComponent<TOD_Sky>().Cycle.Longitude = lXml.Coordinates[1];
            }
        }

    }
}
