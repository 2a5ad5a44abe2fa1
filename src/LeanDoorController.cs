/*
 * Swings a door around its local Y axis with LeanTween when a player interacts. It opens away from
 * the player by a set angle and returns to a closed pose fixed in Start.
 */
using UnityEngine;

public class LeanDoorController : MonoBehaviour, I_Interactable
{
    [Header("Настройки двери")]
    [Tooltip("На сколько градусов будет открываться дверь")]
    [SerializeField] private float _openAngleDegrees = 90f;
    [SerializeField] private Vector3 _closedDoorAngle = new Vector3(0f, 0f, 0f);
    [SerializeField] private float _animationTime = 0.5f; 
    [SerializeField] private LeanTweenType _easeType = LeanTweenType.easeOutQuad; 
    [SerializeField] private bool _isOpen;

    [Tooltip("Запомнить ли нынешний поворот как закрытая дверь")]
    [SerializeField] private bool _shouldRememberCurrentRotation;
    private Vector3 _closedRotation;

    void Start()
    {
        if (_shouldRememberCurrentRotation)
            _closedRotation = transform.localEulerAngles;
        else
            _closedRotation = _closedDoorAngle;
    }

    public void Interact(Transform playerTransform)
    {
        // Stops any running tween on this door. _isOpen only flips in the completion callbacks, so
        // a press mid-animation repeats the previous direction from wherever the door stopped.
        LeanTween.cancel(gameObject);

        if (!_isOpen)
        {
            Vector3 dirToPlayer = transform.position - playerTransform.position;
            
            // dirToPlayer runs from the player to the door, so a non-negative dot means the player
            // is on the back side of the door's forward. With a closed Y of 0 and an angle of 90
            // that gives 90; otherwise it gives -90.
            float openDirection = Vector3.Dot(transform.forward, dirToPlayer) >= 0 ? _openAngleDegrees : -_openAngleDegrees;
            float targetY = _closedRotation.y + openDirection;

            OpenDoor(targetY);
        }
        else
        {
            CloseDoor();
        }
    }

    private void OpenDoor(float targetYAngle)
    {
        Vector3 targetRotation = new Vector3(_closedRotation.x, targetYAngle, _closedRotation.z);

        LeanTween.rotateLocal(gameObject, targetRotation, _animationTime)
            .setEase(_easeType)
            .setOnComplete(() => {
                _isOpen = true;
            });
    }

    private void CloseDoor()
    {
        LeanTween.rotateLocal(gameObject, _closedRotation, _animationTime)
            .setEase(_easeType)
            .setOnComplete(() => {
                _isOpen = false;
            });
    }
}
