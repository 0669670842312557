/*
 * Builds the on-screen control menu for the construction vehicle that the main camera targets.
 * Activate takes that vehicle's ConstructionController as Target, swaps this menu in through
 * MenuController and calls SetButtons. SetButtons undoes the previous layout via ResetButtons,
 * wires the movement buttons to Target's Turn and Move, and fills up to three special-action
 * panels from Target.SpecialActions. Entry 0 and each entry starting with the category identifier
 * open a panel, and the entries after it become that panel's buttons, bound to Target methods by
 * name. A single polling coroutine closes the menu once the camera target has no
 * ConstructionController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
  public class ConstructionMenuController : MonoBehaviour
  {
    public Transform MoveSection;
    public Transform TurnLeft;
    public Transform TurnRight;
    public Transform MoveUp;
    public Transform MoveDown;
    public Transform SpecialAction1;
    public Transform SpecialAction2;
    public Transform SpecialAction3;

    [HideInInspector]
    public ConstructionController Target;

    private bool _IsSelected;
    private CameraController _MainCamera;
    private Transform _MyTrans;
    private bool _RoutineRunning;
    [SerializeField]
    private float _ButtonHeightOffset = 11.85f;
    [SerializeField]
    private string _CategoryIdentifier = "CAT";
    /// <summary>
    /// Panels in display order; a panel's position here decides which category it may show.
    /// </summary>
    private List<Transform> _SAList = new List<Transform>();

    private void Start()
    {
      _MainCamera = Camera.main.GetComponent<CameraController>();
      _MyTrans = transform;

      _SAList.Add(SpecialAction1);
      _SAList.Add(SpecialAction2);
      _SAList.Add(SpecialAction3);
    }

    private void SetButtons()
    {
      List<int> lCategoryIndex = new List<int>();
      // Clears the previous layout and bindings before new handlers are added.
      ResetButtons();

      foreach(UIEventTrigger lMoveButton in MoveSection.GetComponentsInChildren<UIEventTrigger>(true))
      {
        // Registered on both press and release, because Turn and Move flip a flag on each call, so
        // holding the button keeps the vehicle moving.
        if(lMoveButton.name.Contains("Left") || lMoveButton.name.Contains("Right"))
        {
          //Turn
          lMoveButton.Add("onPress", Target, "Turn", lMoveButton.gameObject);
          lMoveButton.Add("onRelease", Target, "Turn", lMoveButton.gameObject);
        }
        else if(lMoveButton.name.Contains("Up") || lMoveButton.name.Contains("Down"))
        {
          //Move
          lMoveButton.Add("onPress", Target, "Move", lMoveButton.gameObject);
          lMoveButton.Add("onRelease", Target, "Move", lMoveButton.gameObject);
        }
      }

      // Example: {"CATDig","Dig","Dump","CATForks","Up","Down"} gives category indices {0, 3}.
      lCategoryIndex.Add(0); //make sure first one is checked
      for(int i = 1; i < Target.SpecialActions.Length; i++)
      {
        if(Target.SpecialActions[i].StartsWith(_CategoryIdentifier, StringComparison.Ordinal))
        {
          lCategoryIndex.Add(i);
        }
      }
      lCategoryIndex.Sort();

      int lSACatIndex = 0;
      foreach(Transform lSpecialAction in _SAList)
      {
        int lSAIndex = _SAList.FindIndex(delegate(Transform x) { return x.Equals(lSpecialAction); });

        // A panel is filled only once lSACatIndex has advanced to it, and only if its category is
        // not the last array entry. In the example, panels 0 and 1 are filled and panel 2 is
        // hidden.
        if(lSAIndex <= lSACatIndex && lCategoryIndex[lSAIndex] < Target.SpecialActions.Length - 1)
        {
          //Set up
          int lCounter = 0;
          // Counts the entries from this category to the next, or to the end for the last
          // category, one fewer. Category 0 gives 3 - 0 = 3, and category 3 gives 6 - 1 - 3 = 2.
          int lActionRange = lCategoryIndex[lSACatIndex] < lCategoryIndex[lCategoryIndex.Count - 1] ? lCategoryIndex[lSACatIndex + 1] - lCategoryIndex[lSACatIndex] : Target.SpecialActions.Length - 1 - lCategoryIndex[lSACatIndex];

          foreach(UILabel lActions in lSpecialAction.GetComponentsInChildren<UILabel>(true))
          {
            lActions.transform.parent.gameObject.SetActive(true);
            if(lCounter == 0) //title
            {
              if(!lActions.transform.parent.name.Contains("Button"))
              {
                // Removes every occurrence of the identifier-length prefix and adds a colon, so
                // "CATDig" shows as "Dig:".
                lActions.text = Target.SpecialActions[lCategoryIndex[lSACatIndex]].Replace(Target.SpecialActions[lCategoryIndex[lSACatIndex]].Substring(0, _CategoryIdentifier.Length), string.Empty) + ":";
              }
            }
            else if(lActions.transform.parent.name.Contains("Button"))
            {
              // Ranges above 2 make hold buttons. Press and release both call the method named
              // after the category without spaces or identifier ("Dig"), passing the button, while
              // the label shows the individual entry.
              if(lActionRange > 2)
              {
                lActions.GetComponentInParent<UIEventTrigger>().Add("onPress", Target, Target.SpecialActions[lCategoryIndex[lSACatIndex]].Replace(" ", string.Empty).Replace(_CategoryIdentifier, string.Empty), lActions.transform.parent.gameObject);
                lActions.GetComponentInParent<UIEventTrigger>().Add("onRelease", Target, Target.SpecialActions[lCategoryIndex[lSACatIndex]].Replace(" ", string.Empty).Replace(_CategoryIdentifier, string.Empty), lActions.transform.parent.gameObject);
                lActions.text = Target.SpecialActions[lCategoryIndex[lSACatIndex] + lCounter];

                // The button showing array entry 2 shifts down by _ButtonHeightOffset and the
                // others shift up; ResetButtons reverses this.
                if(lCategoryIndex[lSACatIndex] + lCounter == 2)
                {
                  lActions.transform.parent.transform.localPosition -= new Vector3(0, _ButtonHeightOffset, 0);
                }
                else
                {
                  lActions.transform.parent.transform.localPosition += new Vector3(0, _ButtonHeightOffset, 0);
                }
              }
              else if(lActionRange - (lCounter - 1) != 0)
              {
                // Otherwise a click calls the method named by the button's own entry. For category
                // 3 the buttons show and call "Up" and "Down", and a third button is hidden
                // because 2 - (3 - 1) is 0.
                lActions.GetComponentInParent<UIEventTrigger>().Add("onClick", Target, Target.SpecialActions[lCategoryIndex[lSACatIndex] + lCounter].Replace(" ", string.Empty), null);
                lActions.text = Target.SpecialActions[lCategoryIndex[lSACatIndex] + lCounter];
              }
              else
              {
                lActions.transform.parent.gameObject.SetActive(false);
              }

              // Advances to the next category when more than one entry follows this category and
              // the next category starts at most one entry past this label. At "Dump", 3 - 2 = 1,
              // so the next panel takes "CATForks".
              if(Target.SpecialActions.Length - 1 - lCategoryIndex[lSACatIndex] > 1 && lSACatIndex < lCategoryIndex.Count - 1 && lCategoryIndex[lSACatIndex + 1] - (lCategoryIndex[lSACatIndex] + lCounter) < 2)
              {
                lSACatIndex++;
              }
            }

            lCounter++;
          }
        }
        else
        {
          lSpecialAction.gameObject.SetActive(false);
        }
      }

      // Keeps repeated activations from starting a second poller.
      if(!_RoutineRunning)
      {
        StartCoroutine(CloseMenu());
      }
    }

    private void ResetButtons()
    {
      TurnLeft.GetComponent<UIEventTrigger>().DestroyAllEvents();
      TurnRight.GetComponent<UIEventTrigger>().DestroyAllEvents();
      MoveUp.GetComponent<UIEventTrigger>().DestroyAllEvents();
      MoveDown.GetComponent<UIEventTrigger>().DestroyAllEvents();

      foreach(Transform lSpecialAction in _SAList)
      {
        int lButtonCounter = 0;

        if(!lSpecialAction.gameObject.activeSelf)
        {
          continue;
        }

        foreach(UILabel lActions in lSpecialAction.GetComponentsInChildren<UILabel>())
        {
          // Labels revert to their parent's name and buttons to "Action n"; every button after a
          // panel's first is hidden.
          lActions.text = lActions.transform.parent.name;

          if(lActions.transform.parent.name.Contains("Button"))
          {
            lActions.text = "Action " + (lButtonCounter + 1);
            lButtonCounter++;

            UIEventTrigger lEventTrigger = lActions.GetComponentInParent<UIEventTrigger>();

            if(lButtonCounter > 1)
            {
              lActions.transform.parent.gameObject.SetActive(false);
            }

            // Only hold-mode wiring in SetButtons gives these buttons an onRelease handler, so
            // this reverses that shift: the first button moves back down and the second back up.
            if(lEventTrigger.onRelease.Count == 1)
            {
              switch(lButtonCounter)
              {
                case 1:
                  lEventTrigger.transform.localPosition -= new Vector3(0, _ButtonHeightOffset, 0);
                  break;
                case 2:
                  lEventTrigger.transform.localPosition += new Vector3(0, _ButtonHeightOffset, 0);
                  break;
              }
            }

            lEventTrigger.DestroyAllEvents();
          }
        }
      }
    }

    public void Activate()
    {
      Target = _MainCamera.Target.GetComponent<ConstructionController>();

      MenuController.Instance.CloseCurrentMenu();
      MenuController.Instance.OpenMenu(gameObject);

      SetButtons();
    }

    IEnumerator CloseMenu()
    {
      _RoutineRunning = true;

      // Polls every half second; switching the camera to another construction vehicle keeps the
      // menu open.
      while(_MainCamera.Target.GetComponent<ConstructionController>())
      {
        yield return new WaitForSeconds(0.5f);
      }

      // Closes only if this menu is still the current one, so a menu opened meanwhile is left
      // alone.
      if(gameObject.Equals(MenuController.CurrentMenu))
      {
        MenuController.Instance.CloseMenu(gameObject);
      }

      _RoutineRunning = false;
    }
  }
}
