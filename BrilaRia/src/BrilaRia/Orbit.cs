/*
 * Plain data holder for an orbit, with a center, period, radius, starting angle, an intersection
 * point with its time, and an inclination. Every property reads or writes its backing field
 * directly, with no checks or derived values.
 */
using UnityEngine;

namespace BrilaRia
{
    public class Orbit
    {
        private Vector3 orbitCenter;
        private float orbitPeroid;
        private float orbitRadius;
        private float startingAngle;
        private Vector3 intersection;
        private float intersectionTime;
        private float inclination;

        /// <summary>
        /// Leaves every field at its default: zero vectors and zero floats.
        /// </summary>
        public Orbit()
        {

        }

        /// <summary>
        /// Inclination is not a parameter here and stays 0 until its setter is called.
        /// </summary>
        public Orbit(Vector3 orbitCenter, float orbitPeroid, float orbitRadius, float startingAngle,
            Vector3 intersection, float intersectionTime)
        {
            this.orbitCenter = orbitCenter;
            this.orbitPeroid = orbitPeroid;
            this.orbitRadius = orbitRadius;
            this.startingAngle = startingAngle;
            this.intersection = intersection;
            this.intersectionTime = intersectionTime;
        }

        public Vector3 OrbitCenter
        {
            get
            {
                return orbitCenter;
            }

            set
            {
                orbitCenter = value;
            }
        }

        public float OrbitPeroid
        {
            get
            {
                return orbitPeroid;
            }

            set
            {
                orbitPeroid = value;
            }
        }

        public float OrbitRadius
        {
            get
            {
                return orbitRadius;
            }

            set
            {
                orbitRadius = value;
            }
        }

        public float StartingAngle
        {
            get
            {
                return startingAngle;
            }

            set
            {
                startingAngle = value;
            }
        }

        public Vector3 Intersection
        {
            get
            {
                return intersection;
            }

            set
            {
                intersection = value;
            }
        }

        public float IntersectionTime
        {
            get
            {
                return intersectionTime;
            }

            set
            {
                intersectionTime = value;
            }
        }

        public float Inclination
        {
            get
            {
                return inclination;
            }

            set
            {
                inclination = value;
            }
        }
    }
}
