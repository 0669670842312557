// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): inspector hints that only hold their arguments.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>How the inspector shows a ValidateInput message.</summary>
    public enum InfoMessageType
    {
        Warning
    }

    /// <summary>Puts the member in a titled box in the inspector.</summary>
    public class BoxGroupAttribute : Attribute
    {
        public string GroupName { get; }

        public BoxGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }
    }

    /// <summary>Shows the member only while the named member has the given value.</summary>
    public class ShowIfAttribute : Attribute
    {
        public string MemberName { get; }
        public object Value { get; }

        public ShowIfAttribute(string memberName, object value)
        {
            MemberName = memberName;
            Value = value;
        }
    }

    /// <summary>Shows the member in the inspector.</summary>
    public class ShowInInspectorAttribute : Attribute
    {
    }

    /// <summary>Marks the reference as one that must be assigned in the inspector.</summary>
    public class RequiredAttribute : Attribute
    {
    }

    /// <summary>Names the method that checks the member's value and the message shown when it fails.</summary>
    public class ValidateInputAttribute : Attribute
    {
        public string Condition { get; }
        public string Message { get; }
        public InfoMessageType MessageType { get; }

        public ValidateInputAttribute(string condition, string message, InfoMessageType messageType)
        {
            Condition = condition;
            Message = message;
            MessageType = messageType;
        }
    }
}
