using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

/// <summary>
///   This script controls button navigation using key presses
/// </summary>
public class KeyNavigation : SerializedMonoBehaviour
{
    /// <summary>
    /// The action to perform when a navigation key is pressed
    /// </summary>
    public enum KeyAction { None, NextObject, PreviousObject }

    /// <summary>
    /// The key to listen for and the resulting action
    /// </summary>
    [OdinSerialize, ValidateInput("ValidateNavigationPairs", "Overloading shift keys may cause unexpected behaviour", InfoMessageType.Warning)]
    public Dictionary<KeyCode, KeyAction> NavigationPairs;
    /// <summary>The Unity object for that will be highlighted when pressing tab or return.</summary>
    public GameObject NextObject;
    /// <summary>The Unity object for that will be highlighted when pressing shift + tab.</summary>
    public GameObject PreviousObject;

    /// <summary>The UIInput uses tab by default which is handled externally.</summary>
    private UIInput _UIInput;
    /// <summary>Used to ignore selection changes after deselection.</summary>
    private bool _SelectedLastFrame = false;

    /// <summary>Checks navigation pairs for shift key collisions.</summary>
    /// <param name="navigationPairs"></param>
    /// <returns>True if the navigation pairs are valid.</returns>
    private bool ValidateNavigationPairs(Dictionary<KeyCode, KeyAction> navigationPairs)
    {
        // Shift keys act as modifiers that reverse another key's direction, so binding either one
        // directly fails validation and shows the inspector warning.
        if (navigationPairs.ContainsKey(KeyCode.LeftShift))
        {
            return false;
        }

        if (navigationPairs.ContainsKey(KeyCode.RightShift))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    ///   Adds the default navigation bindings
    /// </summary>
    void Reset()
    {
        // Unity also calls Reset when the component is reset in the editor, so any bindings set in
        // the inspector are replaced by these three.
        NavigationPairs = new Dictionary<KeyCode, KeyAction>();
        NavigationPairs.Add(KeyCode.Tab, KeyAction.NextObject);
        NavigationPairs.Add(KeyCode.UpArrow, KeyAction.PreviousObject);
        NavigationPairs.Add(KeyCode.DownArrow, KeyAction.NextObject);
    }

    /// <summary>
    ///   <para>Use this for initialization.</para>
    /// </summary>
    void Start()
    {
        if (NavigationPairs == null)
        {
            Reset();
            Debug.Log("Navigation");
        }
        _UIInput = GetComponent<UIInput>();
    }

    /// <summary>
    ///   Handles navigation in the menu.
    /// </summary>
    void Update()
    {
        // Navigation runs only when this object was selected on both the previous frame and this
        // one. A key release that moved focus here is therefore not handled a second time by this
        // object in the same frame.
        if (!_SelectedLastFrame || UICamera.selectedObject != gameObject)
        {
            _SelectedLastFrame = UICamera.selectedObject == gameObject;
            return;
        }

        var action = KeyAction.None;
        // An attached input field receives Tab as a typed character. The character is removed from
        // the text and treated as the Tab binding, if there is one.
        if(_UIInput && _UIInput.value.Contains("\t"))
        {
            _UIInput.value = _UIInput.value.Replace("\t", string.Empty);
            if(NavigationPairs.ContainsKey(KeyCode.Tab))
            {
                action = NavigationPairs[KeyCode.Tab];
            }
        }
        
        // If several bound keys are released in one frame, the last one enumerated wins, and
        // dictionary order is not defined.
        foreach (var key in NavigationPairs.Keys)
        {
            if (Input.GetKeyUp(key))
            {
                action = NavigationPairs[key];
            }
        }

        // Holding a shift key reverses the direction unless that shift key has its own binding.
        // Holding both shift keys reverses it twice, which restores the original direction.
        if(!NavigationPairs.ContainsKey(KeyCode.LeftShift))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                if (action == KeyAction.NextObject)
                {
                    action = KeyAction.PreviousObject;
                }
                else if (action == KeyAction.PreviousObject)
                {
                    action = KeyAction.NextObject;
                }
            }
        }

        if(!NavigationPairs.ContainsKey(KeyCode.RightShift))
        {
            if (Input.GetKey(KeyCode.RightShift))
            {
                if (action == KeyAction.NextObject)
                {
                    action = KeyAction.PreviousObject;
                }
                else if (action == KeyAction.PreviousObject)
                {
                    action = KeyAction.NextObject;
                }
            }
        }

        if (action == KeyAction.NextObject)
        {
            UICamera.hoveredObject = NextObject;
            UICamera.selectedObject = NextObject;
        }
        else if (action == KeyAction.PreviousObject)
        {
            UICamera.hoveredObject = PreviousObject;
            UICamera.selectedObject = PreviousObject;
        }
    }
}
