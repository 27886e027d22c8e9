// Replacement for NGUI's tweens: each Update moves the tween's factor by its duration (after its delay),
// in the style Once, Loop or PingPong, samples animationCurve at it and sets the value between from and
// to. Once ends by sampling to, disabling itself and calling onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public Style style = Style.Once;
    public float delay, duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool mStarted;
    float mStartTime, mFactor, mDirection = 1;

    protected void Update()
    {
        float delta = Time.deltaTime;
        if (!mStarted)
        {
            delta = 0;
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;
        mFactor += (duration > 0 ? delta / duration : 1) * mDirection;
        if (style == Style.Loop && mFactor > 1) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1 || mFactor < 0))
        {
            mFactor = mFactor > 1 ? 2 - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        if (style == Style.Once && (duration == 0 || mFactor >= 1))
        {
            Sample(1);
            enabled = false;
            foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
        }
        else Sample(mFactor);
    }

    void Sample(float factor) => OnUpdate(animationCurve.Evaluate(factor));
    protected abstract void OnUpdate(float value);

    /// <summary>Back to the start: the next Update begins again after the delay; samples from now.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = 0;
        mDirection = 1;
        Sample(0);
    }

    public void PlayForward()
    {
        mDirection = 1;
        if (!enabled) mStarted = false;
        enabled = true;
    }

    public void SetOnFinished(EventDelegate.Callback del) => onFinished = new List<EventDelegate> { new EventDelegate(del) };
    public void RemoveOnFinished(EventDelegate del) => onFinished.Remove(del);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float v) => transform.localPosition = from * (1 - v) + to * v;
}

/// <summary>Lerps Euler angles, so 0 to 360 turns once.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float v) => transform.localRotation = Quaternion.Euler(from * (1 - v) + to * v);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float v) => transform.localScale = from * (1 - v) + to * v;
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void OnUpdate(float v) => GetComponent<UIWidget>().color = Color.Lerp(from, to, v);
}

/// <summary>Animates a label's letters; only its timing matters here.</summary>
public class TweenLetters : UITweener
{
    protected override void OnUpdate(float v) { }
}
