/*
 * Drives an excavator's animator from the base controller's velocity and turn rate, and runs a
 * scoop-and-dump cycle on animator layer 3. Pressing S calls Scoop, which fires the Scoop trigger.
 * While the first scoop state plays, OnTriggerStay takes a load from an object tagged ExPickUp,
 * shows the matching child of PickUpObjects and shrinks or removes the source. In the second state
 * the load is dropped into a pile at an ExPickUp object or DumpTrigger, or spawned at the arm's
 * DropPosition. The coroutines share _CarryingLoad and _ScoopUpObject, and a pickup must set
 * _ScoopUpObject before any drop reads its name.
 */
using UnityEngine;
using System.Collections;

namespace BrilaRia
{
public class ExcavatorController : ConstructionController
{
    /// <summary>
    /// Holds one child per pickable object, found by the trigger object's name; the found child is
    /// shown as the carried load.
    /// </summary>
    public Transform PickUpObjects;
    bool _RotatingBody;
    float _RotateDirection;

    float _ConvertedVelocity;
    float _ConvertedTurnRate;
    /// <summary>
    /// Set by the on-screen rotate button; while true, releasing A and D does not stop the body
    /// rotation.
    /// </summary>
    bool _ButtonTurning;

    Transform _ScoopUpObject;
    /// <summary>
    /// True from the start of a pickup until a drop starts, so OnTriggerStay, which fires every
    /// physics step, does not start the same pickup or drop twice.
    /// </summary>
    bool _CarryingLoad;

    protected override void Animate()
    {
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
        {
            if(Input.GetKey(KeyCode.A))
            {
                RotateBody(false);
            }
            else
            {
                RotateBody(true);
            }
        }
        else
        {
            if(!_ButtonTurning)
            {
                _RotatingBody = false;
                _RotateDirection = 0;
            }
        }

        // Works out as -_Velocity clamped to [-1, 1], since Mathf.Sign returns 1 for zero:
        // _Velocity 2 gives 2 / -1 = -2, clamped to -1, and _Velocity -0.5 gives 0.5.
        _ConvertedVelocity = Mathf.Clamp(Mathf.Abs(_Velocity) / Mathf.Sign(-_Velocity), -1, 1);

        // The product equals the absolute value, so this branch runs only when standing still, and
        // then the full turn rate is used.
        if (_ConvertedVelocity * Mathf.Sign(_ConvertedVelocity) == 0)
        {
            _ConvertedTurnRate = Mathf.Clamp(_TurnRate, -1, 1);
        }
        else
        {
            // The factor reduces to |v| / 4, so turning while driving is damped: v = -1 and turn
            // rate 1 give 1 * 0.25 = 0.25.
            _ConvertedTurnRate = Mathf.Clamp(_TurnRate, -1, 1) * (1 - (4 - Mathf.Abs(Mathf.Abs(_ConvertedVelocity) / Mathf.Sign(_ConvertedVelocity))) / 4);
        }

        // Tracks act as a differential pair: standing still with turn rate 1 gives MoveLeft -1 and
        // MoveRight 1, a spin in place.
        _Anim.SetFloat("MoveLeft", Mathf.Clamp((_ConvertedVelocity - _ConvertedTurnRate), -1, 1));
        _Anim.SetFloat("MoveRight", Mathf.Clamp((_ConvertedVelocity + _ConvertedTurnRate), -1, 1));
        _Anim.SetBool("Rotating", _RotatingBody);
        _Anim.SetFloat("Rotate", _RotateDirection);

    }

    private void OnTriggerStay (Collider other)
    {
        if (other.tag.Equals("ExPickUp"))
        {
            if (_Anim.GetCurrentAnimatorStateInfo(3).IsName("ExScoopUpandThrow1") && !_CarryingLoad && _Anim.GetCurrentAnimatorStateInfo(3).normalizedTime < _Anim.GetCurrentAnimatorClipInfo(3).Length)
            {
                _ScoopUpObject = PickUpObjects.Find(other.gameObject.name);
                StartCoroutine(SetScoopUpObjectActive(other.transform));
            }
            else if (_Anim.GetCurrentAnimatorStateInfo(3).IsName("ExScoopUpandThrow2") && _CarryingLoad)
            {
                // The drop coroutine clears _CarryingLoad at once, so this branch runs for one
                // physics step per load.
                StartCoroutine(DropScoopedItem(other.transform));
                _ScoopUpObject.gameObject.SetActive(false);
            }
        }
        else
            if (other.name.Equals("DumpTrigger"))
        {
            if (_Anim.GetCurrentAnimatorStateInfo(3).IsName("ExScoopUpandThrow2") && _CarryingLoad)
            {
                StartCoroutine(DropScoopedItem(other.transform));
                _ScoopUpObject.gameObject.SetActive(false);
            }
        }
    }

	// Use this for initialization
	void Start () 
    {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () 
    {
        base.Update();
	}

    public override void ExtraInput(KeyCode key)
    {
        switch(key)
        {
            case KeyCode.S:
                {
                    Scoop();
                    break;
                }
        }
    }

    public override void Move(GameObject button)
    {
        base.Move(button);
    }

    public void Rotate(GameObject button)
    {
        _ButtonTurning = !_ButtonTurning;
        // The direction comes from the button's label: a label containing Right turns right, and
        // any other label turns left.
        RotateBody(button.GetComponentInChildren<UILabel>().text.Contains("Right"));
    }

    public void RotateBody(bool turnRight)
    {
        _RotatingBody = true;
        _RotateDirection = turnRight ? -1 : 1;
    }

    public void Scoop()
    {
        _Anim.SetTrigger("Scoop");
        StartCoroutine(DropScoopedItem());
        StartCoroutine(ResetScoopAnimation());
    }

    public override void Turn(GameObject button)
    {
        base.Turn(button);
    }

    public IEnumerator DropScoopedItem()
    {
        yield return new WaitForSeconds(1.0f);
        if (_Anim.GetCurrentAnimatorStateInfo(3).IsName("ExScoopUpandThrow2") && _CarryingLoad)
        {
            // The first second has already passed, so this waits out the rest of the state before
            // swapping the carried load for a spawned copy.
            yield return new WaitForSeconds(_Anim.GetCurrentAnimatorStateInfo(3).length - 1);

            _ScoopUpObject.gameObject.SetActive(false);

            Vector3 lDropLocation = transform.Find("ClawMovement/ExcavatorBodyBone/DropPosition").position;
            // The prefab path is built from the carried child's name, so each child of
            // PickUpObjects needs a resource of that name under Environment/LunarSurface.
            GameObject lDroppedObject = Instantiate(Resources.Load("Environment/LunarSurface/" + _ScoopUpObject.name), lDropLocation, Quaternion.identity) as GameObject;
            lDroppedObject.name = _ScoopUpObject.name;
            lDroppedObject.transform.localScale = Vector3.one;
            lDroppedObject.SetActive(true);
            _CarryingLoad = false;

		}
	}

    public IEnumerator DropScoopedItem(Transform dropInObject)
    {
        // Cleared before the delay so the next OnTriggerStay step does not start a second drop.
        _CarryingLoad = false;
        yield return new WaitForSeconds(0.75f);
        if (_Anim.GetCurrentAnimatorStateInfo(3).IsName("ExScoopUpandThrow2"))
        {
            if (dropInObject.childCount > 0)
            {
                // Grow the existing pile
                Transform lPile = dropInObject.GetChild(0);
                // Grows the pile by one on each axis and lifts it by half its new height minus a
                // half: a pile at scale 1 becomes scale 2, raised by 0.5.
                lPile.localScale = new Vector3(lPile.localScale.x + 1, lPile.localScale.y + 1, lPile.localScale.z + 1);
                lPile.localPosition = new Vector3(lPile.localPosition.x, lPile.localPosition.y + (lPile.localScale.y - 1) / 2, lPile.localPosition.z);
            }
            else if (dropInObject.tag.Equals("ExPickUp"))
            {
                // The pickup object is frozen and its box colliders are turned off while it grows;
                // both are restored after the wait.
                dropInObject.GetComponent<Rigidbody>().isKinematic = true;
                foreach (BoxCollider lCollider in dropInObject.GetComponents<BoxCollider>())
                {
                    lCollider.enabled = false;
                }
                dropInObject.localScale = new Vector3(dropInObject.localScale.x + 1, dropInObject.localScale.y + 1, dropInObject.localScale.z + 1);

                yield return new WaitForSeconds(_Anim.GetCurrentAnimatorClipInfo(3).Length - 0.75f);

                foreach (BoxCollider lCollider in dropInObject.GetComponents<BoxCollider>())
                {
                    lCollider.enabled = true;
                }
                dropInObject.GetComponent<Rigidbody>().isKinematic = false;
            }
            else
            {
                // Start a new pile inside the drop object
                GameObject lDroppedObject = Instantiate(Resources.Load("Environment/LunarSurface/" + _ScoopUpObject.name), dropInObject.position, Quaternion.identity) as GameObject;
                // The new pile is kinematic and parented to the drop target, so later drops there
                // take the grow-existing-pile branch.
                lDroppedObject.GetComponent<Rigidbody>().isKinematic = true;
                lDroppedObject.transform.parent = dropInObject;
                lDroppedObject.name = _ScoopUpObject.name;
                lDroppedObject.transform.localScale = Vector3.one;
                lDroppedObject.SetActive(true);
            }
        }
    }

    public IEnumerator ResetScoopAnimation()
    {
        yield return new WaitForSeconds(_Anim.GetCurrentAnimatorClipInfo(3).Length + 1);
        // Fires Scoop again only if the layer is still in the first scoop state and nothing was
        // picked up.
        if (_Anim.GetCurrentAnimatorStateInfo(3).IsName("ExScoopUpandThrow1") && !_CarryingLoad)
        {
            _Anim.SetTrigger("Scoop");
        }
    }

    public IEnumerator SetScoopUpObjectActive(Transform resource)
    {
        _CarryingLoad = true;
        yield return new WaitForSeconds(_Anim.GetCurrentAnimatorStateInfo(3).length);

        _ScoopUpObject.gameObject.SetActive(true);

        // The source shrinks to a uniform scale one less than its x scale, for example from 3 to 2
        // on every axis, and is destroyed once x is 1 or less.
        if (resource.localScale.x > 1)
        {
            resource.localScale = (resource.localScale.x - 1) * Vector3.one;
        }
        else
        {
            Destroy(resource.gameObject);
        }
    }

}
}
