// Stand-in for PlayMaker's action attributes (HutongGames.PlayMaker): editor hints that only hold their arguments.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>The menu an action is listed under in the PlayMaker editor.</summary>
    public enum ActionCategory
    {
        Physics
    }

    /// <summary>Files an action under a category of the action browser.</summary>
    public class ActionCategoryAttribute : Attribute
    {
        public ActionCategory Category { get; }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category;
        }
    }

    /// <summary>The help text of an action or field in the PlayMaker editor (not UnityEngine's Tooltip).</summary>
    public class TooltipAttribute : Attribute
    {
        public string Text { get; }

        public TooltipAttribute(string text)
        {
            Text = text;
        }
    }

    /// <summary>Marks an action field that must be filled in.</summary>
    public class RequiredFieldAttribute : Attribute
    {
    }

    /// <summary>Asks the editor to check that the chosen GameObject carries a component of this type.</summary>
    public class CheckForComponentAttribute : Attribute
    {
        public Type Type { get; }

        public CheckForComponentAttribute(Type type)
        {
            Type = type;
        }
    }
}
