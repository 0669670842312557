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
            EventDelegate lCall = new EventDelegate(target as MonoBehaviour, methodName);
            lCall.parameters = argument != null
                ? new[] { new EventDelegate.Parameter(argument) }
                : new EventDelegate.Parameter[0];
            GetList(trigger, eventName).Add(lCall);
        }

        /// <summary>Takes every call of the method methodName off the list eventName.</summary>
        public static void Remove(this UIEventTrigger trigger, string eventName, string methodName)
        {
            GetList(trigger, eventName).RemoveAll(call => call.methodName == methodName);
        }

        /// <summary>Empties every list of the trigger.</summary>
        public static void DestroyAllEvents(this UIEventTrigger trigger)
        {
            foreach (FieldInfo lField in typeof(UIEventTrigger).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (lField.FieldType == typeof(List<EventDelegate>))
                {
                    ((List<EventDelegate>)lField.GetValue(trigger)).Clear();
                }
            }
        }

        // The trigger's list of that name (its public field).
        private static List<EventDelegate> GetList(UIEventTrigger trigger, string eventName)
        {
            return (List<EventDelegate>)typeof(UIEventTrigger).GetField(eventName, BindingFlags.Public | BindingFlags.Instance).GetValue(trigger);
        }
    }
}
