// Stand-in for NGUI's UIPlayTween: plays one group of tweens on a target, activating or deactivating it as set.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay,
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>The object whose tweens play (this object when null).</summary>
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    /// <summary>Each play starts from the beginning of its direction.</summary>
    public bool resetOnPlay;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

    readonly List<UITweener> mPlaying = new List<UITweener>();
    GameObject mPlayingTarget;
    bool mForward;

    /// <summary>
    /// NGUI's UIPlayTween also starts playing from UI events chosen by its trigger setting; this
    /// stub plays only when Play is called from code.
    /// </summary>
    public void Play(bool forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (!target.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
            {
                return;
            }
            target.SetActive(true);
        }
        UITweener[] tweens = includeChildren ? target.GetComponentsInChildren<UITweener>(true) : target.GetComponents<UITweener>();
        mPlaying.Clear();
        mPlayingTarget = target;
        mForward = forward;
        foreach (UITweener tween in tweens)
        {
            if (tween.tweenGroup != tweenGroup)
            {
                continue;
            }
            if (resetOnPlay)
            {
                tween.Sample(forward ? 0f : 1f);
            }
            tween.Play(forward);
            mPlaying.Add(tween);
        }
        if (mPlaying.Count == 0)
        {
            Finish();
        }
    }

    /// <summary>Once the tweens played have finished, deactivates the target if the settings say so.</summary>
    protected virtual void Update()
    {
        if (mPlayingTarget == null)
        {
            return;
        }
        foreach (UITweener tween in mPlaying)
        {
            if (tween != null && tween.enabled && tween.gameObject.activeInHierarchy)
            {
                return;
            }
        }
        Finish();
    }

    /// <summary>
    /// NGUI's version also invokes its onFinished delegates here; this stub only deactivates the
    /// target.
    /// </summary>
    void Finish()
    {
        GameObject target = mPlayingTarget;
        mPlayingTarget = null;
        mPlaying.Clear();
        if (target == null)
        {
            return;
        }
        if ((mForward && disableWhenFinished == DisableCondition.DisableAfterForward)
            || (!mForward && disableWhenFinished == DisableCondition.DisableAfterReverse))
        {
            target.SetActive(false);
        }
    }
}
