using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script controls the lens flare during the space shuttle takeoff
/// </summary>
[RequireComponent(typeof(LensFlare))]
public class LensFlareController : MonoBehaviour
{
    /// <summary>The Unity object containing the lens flare instance component.</summary>
    private LensFlare _LensFlare;
    /// <summary>Whether this lens flare instance should start dimming its brightness.</summary>
    private bool _GetDimmer;
    /// <summary>The Unity object that contains all of the sounds for the space shuttle during takeoff.</summary>
    private AudioSource _TakeOffAudio;
    /// <summary>The lifespan of the lens flare instance.</summary>
    public float DestroyTimer = 3f;

    /// <summary>Sets the needed Unity components to private variables.</summary>
    private void Start()
    {
        _LensFlare = GetComponent<LensFlare>();
        // The flare stays hidden until the parent's AudioSource is enabled for takeoff.
        _LensFlare.enabled = false;
        _TakeOffAudio = GetComponentInParent<AudioSource>();
    }

    /// <summary>Alerts the lens flare component it should activate once the space shuttle takeoff audio starts. Destorys the component on timer.</summary>
    private void Update()
    {
        if (_TakeOffAudio != null && _TakeOffAudio.enabled)
        {
            _LensFlare.enabled = true;
            StartCoroutine(DimLight());
            // The component and the flare are removed DestroyTimer seconds after the takeoff audio
            // is found enabled.
            Destroy(this, DestroyTimer);
            Destroy(_LensFlare, DestroyTimer);
        }
        if (_GetDimmer)
        {
            // Brightness falls by 10 per second, so a brightness of 10 reaches zero over the final
            // second.
            _LensFlare.brightness = _LensFlare.brightness - Time.deltaTime * 10;
        }
    }

    /// <summary> Sets a bool to trigger when the dimming light begins.</summary>
    /// <returns>IEnumerator used by coroutine.</returns>
    IEnumerator DimLight()
    {
        // Dimming starts one second before removal. With the default of 3, that is after 2
        // seconds.
        yield return new WaitForSeconds(DestroyTimer - 1);
        _GetDimmer = true;
    }

}
