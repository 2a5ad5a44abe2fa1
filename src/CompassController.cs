/*
 * Points a needle at the nearest active danger, at a default target when there is none, or back to
 * its starting pose when neither exists. The static danger-change event and Start call
 * EvaluateTargets, which switches between a polling coroutine that picks the closest danger and a
 * spin coroutine. Update steers the needle every frame unless a spin is running, because
 * _isSpinning makes Update skip. All aiming happens in the compass body's plane: targets are
 * flattened by zeroing their local Y, and rotationOffset is applied last so a mis-modelled needle
 * can be corrected.
 */
using UnityEngine;
using System;
using System.Collections;

public class CompassController : MonoBehaviour
{
    [Header("Ссылки")]
    [SerializeField] private Transform _needle;
    [SerializeField] private Transform _compassCenter;
    [SerializeField] private Transform _defaultTarget;

    [Header("Настройки LookAt (Корректировка осей)")]
    [Tooltip("Поправка поворота по всем осям (X, Y, Z). Если стрелка стоит на ребре или смотрит вбок, впишите сюда 90, -90 или 180 для нужной оси.")]
    [SerializeField] private Vector3 rotationOffset = Vector3.zero;
    [SerializeField] private float rotationSpeed = 10f;

    [Header("Настройки поиска (Вращение)")]
    [Tooltip("Скорость вращения в градусах в секунду")]
    [SerializeField] private float _spinSpeed = 360f;
    [SerializeField] private float _searchInterval = 0.2f;

    private Transform _currentDangerTarget;
    private bool _isSpinning = false;
    private Coroutine _trackingCoroutine;
    private Coroutine _spinCoroutine;
    private Quaternion _initialRotation;

    private void Awake()
    {
        // Without an assigned centre, the component's own transform defines the compass plane and
        // the point distances are measured from.
        if (_compassCenter == null)
            _compassCenter = transform;

        // This local rotation is the rest pose the needle eases back to in Update when there is
        // nothing to point at.
        _initialRotation = _needle.localRotation;
    }

    private void OnEnable()
    {
        DangerObject.OnDangerListChanged += EvaluateTargets;

        // A disable stopped the tracking or the spin that these handles still name, so both are
        // cleared and started again from a fresh evaluation.
        if (_trackingCoroutine != null || _isSpinning)
        {
            _trackingCoroutine = null;
            _isSpinning = false;
            EvaluateTargets();
        }
    }

    private void OnDisable()
    {
        DangerObject.OnDangerListChanged -= EvaluateTargets;
        StopAllCoroutines();
    }

    private void Start()
    {
        EvaluateTargets();
    }

    private void EvaluateTargets()
    {
        // Dangers start tracking and cancel any spin. The tracking coroutine is started only once,
        // because its handle stays non-null while it runs.
        bool hasDanger = DangerObject.ActiveDangers.Count > 0;

        if (hasDanger)
        {
            if (_spinCoroutine != null)
            {
                StopCoroutine(_spinCoroutine);
                _spinCoroutine = null;
                _isSpinning = false;
            }

            if (_trackingCoroutine == null)
            {
                _trackingCoroutine = StartCoroutine(TrackClosestDangerRoutine());
            }
        }
        else
        {
            if (_trackingCoroutine != null)
            {
                StopCoroutine(_trackingCoroutine);
                _trackingCoroutine = null;
            }

            // Remembered before clearing, so the needle spins once only when it loses a danger it
            // was tracking, not on every empty evaluation.
            bool hadDangerTarget = _currentDangerTarget != null;
            _currentDangerTarget = null;

            if (_defaultTarget == null)
            {
                // With no danger and no default target, the needle spins endlessly. The
                // _isSpinning guard stops a repeated list change from restarting the spin from
                // angle zero.
                if (!_isSpinning)
                    TriggerForeverSpinAnimation();
            }
            else
            {
                if (hadDangerTarget)
                    TriggerSpinAnimation();
            }
        }
    }

    private IEnumerator TrackClosestDangerRoutine()
    {
        while (true)
        {
            Transform closest = FindClosestDanger();

            // Polled every _searchInterval rather than every frame. Moving from one danger to
            // another just retargets, and only the first target after none triggers a one-turn
            // spin.
            if (closest != _currentDangerTarget)
            {
                bool wasNull = _currentDangerTarget == null;
                _currentDangerTarget = closest;

                if (wasNull)
                {
                    TriggerSpinAnimation();
                }
            }

            yield return new WaitForSeconds(_searchInterval);
        }
    }

    private Transform FindClosestDanger()
    {
        Transform bestTarget = null;
        // Squared distances keep the order of real distances without a square root. Entries that
        // are null or have no transform are skipped, and if every entry is skipped the result is
        // null.
        float minDistanceSqr = float.MaxValue;
        Vector3 referencePos = _compassCenter.position;

        foreach (var danger in DangerObject.ActiveDangers)
        {
            if (danger == null || danger.Transform == null) continue;

            float distanceSqr = (danger.Transform.position - referencePos).sqrMagnitude;
            // Strict less-than means that on a tie the first danger met in the set's iteration
            // order is kept.
            if (distanceSqr < minDistanceSqr)
            {
                minDistanceSqr = distanceSqr;
                bestTarget = danger.Transform;
            }
        }

        return bestTarget;
    }

    private void Update()
    {
        if (_isSpinning) return;

        // A danger takes precedence over the default target.
        Transform activeTarget = _currentDangerTarget != null ? _currentDangerTarget : _defaultTarget;

        if (activeTarget != null)
        {
            LimitedLookAt(activeTarget);
        }
        else
        {
            // Slerp by deltaTime × speed closes a fixed share of the remaining angle each frame;
            // with speed 10 at 60 fps that is about 0.17 per frame, giving an easing-out approach.
            _needle.localRotation = Quaternion.Slerp(_needle.localRotation, _initialRotation, Time.deltaTime * rotationSpeed);
        }
    }

    private void LimitedLookAt(Transform target)
    {
        Vector3 flattenedDirection = GetFlattenedDirection(target.position);

        // A target almost straight above or below the needle flattens to a near-zero vector
        // (length under about 0.03), and LookRotation cannot use that, so the needle holds still.
        if (flattenedDirection.sqrMagnitude > 0.001f)
        {
            Quaternion desiredRotation = GetDesiredRotation(flattenedDirection);
            _needle.rotation = Quaternion.Slerp(_needle.rotation, desiredRotation, Time.deltaTime * rotationSpeed);
        }
    }

    private Vector3 GetFlattenedDirection(Vector3 targetPos)
    {
        // Переводим цель в локальные координаты корпуса
        Vector3 localTarget = _compassCenter.InverseTransformPoint(targetPos);
        // Сбрасываем высоту (Y)
        localTarget.y = 0;
        // Возвращаем в мировые координаты для расчета направления вращения
        Vector3 flattenedTargetWorldPos = _compassCenter.TransformPoint(localTarget);
        // Measured from the needle, not the centre, so the needle aims at the target's projection
        // from where it actually sits.
        return flattenedTargetWorldPos - _needle.position;
    }

    private Quaternion GetDesiredRotation(Vector3 forwardDirection)
    {
        Quaternion lookRotation = Quaternion.LookRotation(forwardDirection, _compassCenter.up);
        if (rotationOffset != Vector3.zero)
        {
            // Multiplying on the right applies the offset in the needle's own frame after the look
            // rotation. GetCurrentLogicalDirection undoes it the same way.
            lookRotation *= Quaternion.Euler(rotationOffset);
        }
        return lookRotation;
    }

    private Vector3 GetCurrentLogicalDirection()
    {
        Quaternion offsetQuat = Quaternion.Euler(rotationOffset);
        // Inverts GetDesiredRotation: the offset is removed, then the forward axis is projected
        // onto the compass plane. The result is zero when that axis is parallel to the compass up.
        Quaternion rawRotation = _needle.rotation * Quaternion.Inverse(offsetQuat);
        Vector3 forward = rawRotation * Vector3.forward;
        Vector3 flattened = Vector3.ProjectOnPlane(forward, _compassCenter.up);
        return flattened.normalized;
    }

    public void TriggerSpinAnimation()
    {
        if (_spinCoroutine != null)
        {
            // Stopping a running spin skips its final reset lines. The new routine sets
            // _isSpinning again synchronously, before its first yield, so Update never gets a
            // frame in between.
            StopCoroutine(_spinCoroutine);
        }

        _spinCoroutine = StartCoroutine(SpinRoutine(false));
    }

    public void TriggerForeverSpinAnimation()
    {
        if (_spinCoroutine != null)
        {
            StopCoroutine(_spinCoroutine);
        }

        _spinCoroutine = StartCoroutine(SpinRoutine(true));
    }

    private IEnumerator SpinRoutine(bool isForever)
    {
        _isSpinning = true;

        // Фиксируем текущее направление стрелки СТРОГО в плоскости компаса
        Vector3 startDir = GetCurrentLogicalDirection();
        // These fallbacks ensure a usable direction even when the needle points along the compass
        // axis: first the compass forward, then local forward.
        if (startDir.sqrMagnitude < 0.001f)
        {
            startDir = _compassCenter.forward;
        }

        // Переводим стартовое направление в корректное ЛОКАЛЬНОЕ пространство корпуса
        // Это позволяет жестко привязать стрелку к плоскости и осям компаса
        Vector3 localStartDir = _compassCenter.InverseTransformDirection(startDir);
        localStartDir.y = 0; // Принудительный сброс строго по осям компаса
        if (localStartDir.sqrMagnitude < 0.001f)
        {
            localStartDir = Vector3.forward;
        }
        localStartDir.Normalize();

        float currentAngle = 0f;

        while (true)
        {
            // Example: _spinSpeed 360 at 50 fps adds 7.2° per frame, so a one-shot spin takes
            // about 50 frames, or one second.
            currentAngle += _spinSpeed * Time.deltaTime;

            float displayAngle = currentAngle;
            // The one-shot spin clamps its last frame to exactly 360°, so the needle ends on its
            // starting direction instead of overshooting.
            if (!isForever && currentAngle >= 360f)
            {
                displayAngle = 360f;
            }

            // Вращаем вектор СТРОГО вокруг локальной оси Y компаса (Vector3.up в локальном пространстве)
            Vector3 localRotatedDir = Quaternion.AngleAxis(displayAngle, Vector3.up) * localStartDir;

            // Переводим обратно в мировые координаты и накладываем коррекцию поворота
            Vector3 worldDir = _compassCenter.TransformDirection(localRotatedDir);
            // During a spin the rotation is set directly, with no Slerp, so the speed comes only
            // from _spinSpeed.
            _needle.rotation = GetDesiredRotation(worldDir);

            if (!isForever && currentAngle >= 360f)
            {
                break;
            }

            if (isForever && currentAngle >= 360f)
            {
                // Subtracting 360 instead of resetting to zero keeps the overshoot, so the forever
                // spin stays smooth across each full turn.
                currentAngle -= 360f;
            }

            yield return null;
        }

        // Only a one-shot spin reaches this point. A forever spin ends only when it is stopped
        // from outside.
        _isSpinning = false;
        _spinCoroutine = null;
    }
}
