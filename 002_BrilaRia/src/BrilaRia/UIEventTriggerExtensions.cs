using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Wires a UIEventTrigger's lists by name: Add puts on a list a call of a method (public or
    /// private) of a target, by name, with an optional first argument; Remove takes a method's calls
    /// off a list; DestroyAllEvents empties every list. Calls are found by method name when they run,
    /// so renaming a method named here breaks its button.
    /// </summary>
    public static class UIEventTriggerExtensions
    {
        /// <summary>
        /// Adds to the list eventName (onClick, onPress, onRelease, onHoverOver, onHoverOut, onSelect,
        /// onDeselect, ...) a call of target's method methodName. A non-null argument is passed as its
        /// first parameter; the method's other parameters get their defaults.
        /// </summary>
        /// <example>trigger.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.BuyMenu)</example>
        public static void Add(this UIEventTrigger trigger, string eventName, object target, string methodName, object argument = null)
        {
            List<EventDelegate> list = GetList(trigger, eventName);
            MonoBehaviour behaviour = target as MonoBehaviour;
            if (target != null && ReferenceEquals(behaviour, null))
            {
                throw new ArgumentException("The target of " + methodName + " must be a MonoBehaviour, not " + target.GetType().Name, nameof(target));
            }
            EventDelegate call = new EventDelegate(behaviour, methodName);
            call.parameters = argument != null
                ? new[] { new EventDelegate.Parameter(argument) }
                : new EventDelegate.Parameter[0];
            list.Add(call);
        }

        /// <summary>Takes every call of the method methodName off the list eventName.</summary>
        public static void Remove(this UIEventTrigger trigger, string eventName, string methodName)
        {
            GetList(trigger, eventName).RemoveAll(call => call != null && call.methodName == methodName);
        }

        /// <summary>Empties every list of the trigger.</summary>
        public static void DestroyAllEvents(this UIEventTrigger trigger)
        {
            foreach (FieldInfo field in typeof(UIEventTrigger).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(List<EventDelegate>))
                {
                    ((List<EventDelegate>)field.GetValue(trigger))?.Clear();
                }
            }
        }

        // The trigger's list of that name (its public field).
        static List<EventDelegate> GetList(UIEventTrigger trigger, string eventName)
        {
            if (trigger is null)
            {
                throw new ArgumentNullException(nameof(trigger));
            }
            FieldInfo field = typeof(UIEventTrigger).GetField(eventName ?? string.Empty, BindingFlags.Public | BindingFlags.Instance);
            if (field == null || field.FieldType != typeof(List<EventDelegate>))
            {
                throw new ArgumentException("UIEventTrigger has no event list named " + eventName, nameof(eventName));
            }
            List<EventDelegate> list = (List<EventDelegate>)field.GetValue(trigger);
            if (list == null)
            {
                list = new List<EventDelegate>();
                field.SetValue(trigger, list);
            }
            return list;
        }
    }
}
