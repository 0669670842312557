using BrilaRia;
using UnityEngine;
using Xunit;

namespace BrilaRia.Tests
{
    /// <summary>The game's own pieces the build added: the event wiring and the transfer-orbit strategy.</summary>
    public class BuildTests
    {
        [Fact]
        public void TriggerWiredWithAddRunsTheMethodWithItsArgumentUntilRemoved()
        {
            Engine.Reset();
            MenuController menus = new GameObject("MenuController").AddComponent<MenuController>();
            GameObject menu = new GameObject("SomeMenu");
            UIEventTrigger button = new GameObject("Button").AddComponent<UIEventTrigger>();

            button.Add("onClick", menus, "OpenMenu", menu);
            UICamera.Click(button.gameObject);
            Assert.Same(menu, MenuController.CurrentMenu);

            menus.CloseMenu(menu);
            button.Remove("onClick", "OpenMenu");
            UICamera.Click(button.gameObject);
            Assert.Null(MenuController.CurrentMenu);

            button.Add(EventDelegate.Parameter.onClick, menus, "OpenMenu", menu);
            button.DestroyAllEvents();
            UICamera.Click(button.gameObject);
            Assert.Null(MenuController.CurrentMenu);
        }

        [Fact]
        public void HelioCentricTransferThroughTheCalculatorGivesTheOrbitItsMathsImplies()
        {
            Engine.Reset();
            PlanetConfiguration.SolarSystem(new PlanetConfiguration());
            Transform sun = new GameObject("Sun").transform;
            SgtSimpleOrbit earth = Body("Earth", sun, new Vector3(10f, 0f, 0f), 10f, 365f);
            SgtSimpleOrbit craft = Body("Craft", earth.transform, new Vector3(11f, 0f, 0f), 1f, 1f);
            SgtSimpleOrbit mars = Body("Mars", sun, new Vector3(0f, 0f, 20f), 20f, 100f);

            ITrasnferOrbit strategy = new TransferOrbitCalculator(new HelioCentricTransfer(1f)).TransferOrbit;
            Orbit orbit = strategy.CalculateTransferOrbit(craft, earth, mars, craft.transform.position, earth.transform.position, mars.transform.position);

            // Radius: the mean of the three radii, 10% of Mars's added going outward; centre one radius behind the craft.
            float radius = (1f + 10f + 20f) / 2f + 2f;
            Vector3 centre = new Vector3(11f - radius, 0f, 0f);
            Assert.Equal(radius, orbit.OrbitRadius, 3);
            Assert.Equal(centre, orbit.OrbitCenter);
            Assert.Equal(0f, orbit.StartingAngle, 3);

            // The meeting point: where the transfer circle meets Mars's orbit, ahead of Mars.
            float x = (400f - radius * radius + centre.x * centre.x) / (2f * centre.x);
            Vector3 meeting = new Vector3(x, 0f, Mathf.Sqrt(400f - x * x));
            Assert.True(Vector3.Distance(meeting, orbit.Intersection) < 1e-3f);

            // Mars reaches it after its arc at its speed; the craft's period makes its arc take that long.
            float marsTime = (Mathf.Acos(meeting.x / 20f) - Mathf.PI / 2f) * 20f / (2f * Mathf.PI * 20f / 100f);
            float craftArc = Mathf.Acos((meeting.x - centre.x) / radius);
            Assert.Equal(marsTime, orbit.IntersectionTime, 3);
            Assert.Equal(2f * Mathf.PI / craftArc * marsTime, orbit.OrbitPeroid, 2);
        }

        private static SgtSimpleOrbit Body(string name, Transform centre, Vector3 position, float radius, float period)
        {
            SgtSimpleOrbit orbit = new GameObject(name).AddComponent<SgtSimpleOrbit>();
            orbit.transform.position = position;
            orbit.Center = centre;
            orbit.Radius = radius;
            orbit.Period = period;
            return orbit;
        }
    }
}
