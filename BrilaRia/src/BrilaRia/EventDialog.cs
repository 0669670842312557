/*
 * Holds inspector-configured data for one scripted event. It records the event's name, its
 * neighbouring events, the preconditions it needs and its ordered dialog steps. Each step carries
 * its text, timing, audio, arrow targets, and the buttons and menus it unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class EventDialog : MonoBehaviour
    {
        [SerializeField]
        private int _DialogLocation; 
        public Enumerations.EventType EventName;
        public Enumerations.EventType PreviousEvent;
        public Enumerations.EventType NextEvent;
        public List<Dialog> DialogList;
        
        public List<Enumerations.RequirementType> Preconditions;
        public DateTime EventFinishDate;

        /// <summary>
        /// Serializable lets Unity edit each dialog step and its lists inside DialogList in the
        /// inspector.
        /// </summary>
        [Serializable]
        public class Dialog
        {
            public int DialogIndex;
            public string DialogCharacter;
            public string DialogText;
            public Bounds DialogBounds;
            public float DialogWaitTime;
            public List<Vector4> Arrows;
            public List<GameObject> ArrowTarget;
            public AudioClip AudioClip;
            public List<GameObject> UnlockedButtons;
            public List<GameObject> UnlockedMenus;
        }

        private enum DialogSizeLocation
        {
            Bottom1Line,
            Bottom3Line,
            Button5Line,
            Center1Line,
            Center3Line,
            Center5Line
        }

    }
}
