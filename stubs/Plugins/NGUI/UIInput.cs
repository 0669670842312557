// Stand-in for NGUI's UIInput: a text field whose value changes run onChange (and Submit onSubmit), with UIInput.current set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text field: its value shows on its label (the default text when empty and not selected);
/// setting the value runs onChange and Submit (or Enter while it is selected) runs onSubmit, with
/// UIInput.current set. The runner types with Type(text).
/// </summary>
public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange or onSubmit list is running, else null.</summary>
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText;

    public string value
    {
        get { return mValue; }
        set
        {
            string text = value ?? "";
            if (text == mValue)
            {
                return;
            }
            mValue = text;
            UpdateLabel();
            Run(onChange);
        }
    }

    /// <summary>Shown on the label while the value is empty and the input not selected (the label's own text unless set).</summary>
    public string defaultText
    {
        get
        {
            if (mDefaultText == null)
            {
                mDefaultText = label != null ? label.text : "";
            }
            return mDefaultText;
        }
        set
        {
            mDefaultText = value ?? "";
            UpdateLabel();
        }
    }

    /// <summary>Whether the input has focus (is UICamera.selectedObject); setting it gives or takes focus.</summary>
    public bool isSelected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (value)
            {
                UICamera.selectedObject = gameObject;
            }
            else if (isSelected)
            {
                UICamera.selectedObject = null;
            }
        }
    }

    public void Submit()
    {
        Run(onSubmit);
    }

    /// <summary>
    /// The runner's typing: selects the input, then types each character at the end of the value
    /// (onChange runs for each one). '\b' removes the last character; '\n' or '\r' submits.
    /// </summary>
    public void Type(string text)
    {
        isSelected = true;
        foreach (char c in text ?? "")
        {
            if (c == '\n' || c == '\r')
            {
                Submit();
            }
            else if (c == '\b')
            {
                if (mValue.Length > 0)
                {
                    value = mValue.Substring(0, mValue.Length - 1);
                }
            }
            else
            {
                value = mValue + c;
            }
        }
    }

    protected virtual void Awake()
    {
        // The label's starting text becomes the default text before the value is shown on it.
        if (mDefaultText == null && label != null)
        {
            mDefaultText = label.text;
        }
        UpdateLabel();
    }

    /// <summary>Enter on the selected input submits it.</summary>
    protected virtual void Update()
    {
        if (isSelected && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
        {
            Submit();
        }
    }

    public void OnSelect(bool selected)
    {
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (label == null)
        {
            return;
        }
        label.text = mValue.Length == 0 && !isSelected ? defaultText : mValue;
    }

    void Run(List<EventDelegate> list)
    {
        UIInput previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = previous;
        }
    }
}
