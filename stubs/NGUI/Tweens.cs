// Stand-in for NGUI's tweeners: once enabled, a tween moves its value from `from` to `to` over
// `duration` seconds (on unscaled time unless told otherwise) and then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1;
    public bool ignoreTimeScale = true;
    float Factor;
    float Delayed;

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (Delayed < delay) { Delayed += dt; return; }
        Factor = duration > 0 ? Mathf.Clamp01(Factor + dt / duration) : 1;
        Sample(Factor);
        if (Factor >= 1) enabled = false;
    }

    public void ResetToBeginning()
    {
        Factor = 0;
        Delayed = 0;
        Sample(0);
    }

    public void PlayForward() { enabled = true; }

    protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    protected override void Sample(float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    protected override void Sample(float factor) { transform.localPosition = from + (to - from) * factor; }
}
