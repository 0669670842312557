/*
 * Animates an SgtProminence on the same object by changing its PlaneCount every 100 ms of
 * wall-clock time. In random mode the count grows by 2 until it passes 10, then drifts by −1, 0 or
 * +1. Otherwise it steps by 1 and reverses when it leaves 20 to 40, so it swings from 19 to 41.
 */
using System;
using UnityEngine;

public class OscillatingCorona : MonoBehaviour
{

    public Boolean Random;
    private SgtProminence _SgtProminence;
    private DateTime _LastRefreshTime = DateTime.Now;
    private Boolean _GetLarger = true;

    // Use this for initialization
    void Start()
    {
        _SgtProminence = GetComponent<SgtProminence>();
    }

    // Update is called once per frame
    void Update()
    {
        if(DateTime.Now - _LastRefreshTime >= new TimeSpan(0,0,0,0,100))
        {
            if(Random)
            {
                // Range with integer bounds excludes the maximum, so the step is −1, 0 or 1.
                _SgtProminence.PlaneCount += _SgtProminence.PlaneCount > 10 ? UnityEngine.Random.Range(-1, 2) : 2;
            }
            else
            {
                _SgtProminence.PlaneCount += _GetLarger ? 1 : -1;
                // Checked after the step, so the count overshoots by one before reversing. A count
                // starting outside 20 to 40 reverses on every step.
                if(_SgtProminence.PlaneCount < 20 || _SgtProminence.PlaneCount > 40)
                {
                    _GetLarger = !_GetLarger;
                }
            }
            _LastRefreshTime = DateTime.Now;
        }

    }
}
