/*
 * Turns mouse-look input into first-person rotation: pitch goes on the camera child and yaw on
 * this object. It locks and hides the cursor at start, and draws a debug ray from the centre of
 * the main camera's view.
 */
using UnityEngine;
using UnityEngine.InputSystem;


public sealed class PlayerCameraController : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Transform _cameraTransform;

        [Header("Settings")]
        [SerializeField] private float _mouseSensitivity = 0.5f;
        [SerializeField] private float _maxLookAngle = 85f;
        [SerializeField] private float _rayDistance = 50f;
        [SerializeField] private Color _rayColor = Color.red;

        private IInputProvider _inputProvider;
        private float _xRotation;

        private void Awake()
        {
            _inputProvider = GetComponent<IInputProvider>();
        }

        private void Start()
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        private void LateUpdate()
        {
            if (_inputProvider == null)
                return;

            HandleLook();
        }

        private void HandleLook()
        {
            Vector2 lookDelta = _inputProvider.LookDelta * _mouseSensitivity;
            // Pitch accumulates in a field instead of being read back from Euler angles, so
            // clamping is straightforward. Example: a Y delta of 20 at sensitivity 0.5 lowers
            // pitch by 10°, tilting the view upward, never past ±85°.
            _xRotation -= lookDelta.y;
            _xRotation = Mathf.Clamp(_xRotation, -_maxLookAngle, _maxLookAngle);

            _cameraTransform.localRotation = Quaternion.Euler(_xRotation, 0f, 0f);
            // Yaw rotates the whole body, so the movement code's transform.forward follows the
            // view direction.
            transform.Rotate(Vector3.up * lookDelta.x);
        }

        private void Update()
        {
            // Debug.DrawRay is visible only in the Scene view, or in Game view with gizmos on.
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            Debug.DrawRay(ray.origin, ray.direction * _rayDistance, _rayColor);
        }
    }
