using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the object along local X between _startX and _startX ± _target, turning 180° about Y after
/// each leg.
/// </summary>
public class Birds : MonoBehaviour
{
    [SerializeField] private float _target = 1f;
    [SerializeField] private float _minDuration = 2f;
    [SerializeField] private float _maxDuration = 7f;
    [SerializeField] private float _minPause = 0.5f;
    [SerializeField] private float _maxPause = 5f;
    
    [SerializeField] private float _turnDuration = 0.25f;
    [SerializeField] private LeanTweenType _ease = LeanTweenType.easeInOutSine;

    private float _startX;
    private Coroutine _flyRoutine;
    private int _direction = 1;

    private void Awake()
    {
        // Captured once so re-enabling resumes around the same base position instead of the
        // current one.
        _startX = transform.localPosition.x;
    }

    private void OnEnable()
    {
        _flyRoutine = StartCoroutine(FlyBackAndForthLoop());
    }

    private void OnDisable()
    {
        if (_flyRoutine != null)
        {
            StopCoroutine(_flyRoutine);
            _flyRoutine = null;
        }
        // Stops any half-finished move or turn, which would otherwise keep running after the
        // coroutine stops.
        LeanTween.cancel(gameObject);
    }

    private IEnumerator FlyBackAndForthLoop()
    {
        // Random delay before the first flight
        yield return new WaitForSeconds(Random.Range(0f, 2f));

        while (true)
        {
            // Target position relative to the original position using the current direction
            float targetX = _startX + (_direction * _target);
            float moveDuration = Random.Range(_minDuration, _maxDuration);

            // Fly in the current direction
            LeanTween.moveLocalX(gameObject, targetX, moveDuration).setEase(_ease);
            // Waits exactly the tween's length so the pause and turn start only after the move
            // ends.
            yield return new WaitForSeconds(moveDuration);

            // Random delay ("bird thinks on the branch") before turning around
            yield return new WaitForSeconds(Random.Range(_minPause, _maxPause));

            // TURN around
            if (_turnDuration <= 0f)
            {
                // Instantaneous hard flip using transform API (safely handles Y rotation angle wrapping up to 360 degrees)
                Vector3 euler = transform.localEulerAngles;
                // Example: a Y angle of 270 becomes 450 % 360 = 90.
                euler.y = (euler.y + 180f) % 360f;
                transform.localEulerAngles = euler;
            }
            else
            {
                // Smoothed flip via LeanTween
                Vector3 currentEuler = transform.localEulerAngles;
                float targetY = (currentEuler.y + 180f) % 360f;
                Vector3 targetEuler = new Vector3(currentEuler.x, targetY, currentEuler.z);
                
                LeanTween.rotateLocal(gameObject, targetEuler, _turnDuration).setEase(_ease);
                yield return new WaitForSeconds(_turnDuration);
            }

            // Flip the flight direction on the next loop iteration
            _direction *= -1;
            yield return null;
        }
    }
}
