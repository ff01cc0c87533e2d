// Stand-in for the UI kit's UITweener: plays a value between from and to over duration, forward or back.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;
    /// <summary>
    /// A single Action here, where the UI kit's onFinished is a list of EventDelegate entries.
    /// </summary>
    public Action onFinished;
    private int mDirection = 1;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        tweenFactor = mDirection > 0 ? 0f : 1f;
        OnUpdate(tweenFactor);
    }

    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        tweenFactor = Mathf.Clamp01(tweenFactor + mDirection * step);
        OnUpdate(tweenFactor);
        if ((mDirection > 0 && tweenFactor >= 1f) || (mDirection < 0 && tweenFactor <= 0f))
        {
            enabled = false;
            if (onFinished != null)
                onFinished();
        }
    }

    protected abstract void OnUpdate(float factor);
}
