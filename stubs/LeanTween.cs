// Stand-in for the LeanTween library, written from the game's calls: local moves and rotations,
// anchored moves and image alpha, with delays, eases and completion callbacks. A hidden object's
// Update runs the tweens inside the engine's frame, by scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeInOutSine, easeOutQuad, easeInOutQuad, easeInQuad }

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, elapsed;
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal Func<Vector3, Vector3> end;
    internal Action onComplete;
    private LeanTweenType _ease;
    private bool _started;
    private Vector3 _from, _to;

    public LTDescr setEase(LeanTweenType ease) { _ease = ease; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    // Takes its start value when the delay is over; true once it stands on its target.
    internal bool Advance(float deltaTime)
    {
        elapsed += deltaTime;
        if (elapsed < delay)
            return false;
        if (!_started)
        {
            _started = true;
            _from = get();
            _to = end(_from);
        }
        float t = time > 0f ? MathF.Min((elapsed - delay) / time, 1f) : 1f;
        set(t >= 1f ? _to : _from + (_to - _from) * Ease(t));
        return t >= 1f;
    }

    private float Ease(float t) => _ease switch
    {
        LeanTweenType.easeInOutSine => (1f - MathF.Cos(MathF.PI * t)) / 2f,
        LeanTweenType.easeOutQuad => t * (2f - t),
        LeanTweenType.easeInOutQuad => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t),
        LeanTweenType.easeInQuad => t * t,
        _ => t,
    };
}

public class LeanTween : MonoBehaviour
{
    private static LeanTween _runner;
    private readonly List<LTDescr> _tweens = new List<LTDescr>();

    private void Update()
    {
        foreach (var tween in _tweens.ToArray())
        {
            if (_tweens.Contains(tween) && tween.Advance(Time.deltaTime))
            {
                _tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    private static LTDescr Add(GameObject target, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
    {
        if (_runner == null)
            _runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        var tween = new LTDescr { target = target, time = time, get = get, set = set, end = end };
        _runner._tweens.Add(tween);
        return tween;
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) =>
        Add(gameObject, time, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v,
            from => new Vector3(to, from.y, from.z));

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) =>
        Add(gameObject, time, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v,
            from => new Vector3(from.x, from.y, to));

    // Each angle turns the short way round to its target.
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, () => gameObject.transform.localEulerAngles, v => gameObject.transform.localEulerAngles = v,
            from => new Vector3(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z)));

    private static float Turn(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time) =>
        Add(rectTransform.gameObject, time, () => rectTransform.anchoredPosition,
            v => rectTransform.anchoredPosition = new Vector2(v.x, v.y), from => to);

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Image image = rectTransform.GetComponent<Image>();
        return Add(rectTransform.gameObject, time, () => new Vector3(image.color.a, 0f, 0f),
            v => image.color = new Color(image.color.r, image.color.g, image.color.b, v.x), from => new Vector3(to, 0f, 0f));
    }

    // Stops the object's tweens without calling their onComplete.
    public static void cancel(GameObject gameObject)
    {
        if (_runner != null)
            _runner._tweens.RemoveAll(t => t.target == gameObject);
    }
}
