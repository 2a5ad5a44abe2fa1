/*
 * Adapts PlayerInputs actions to IInputProvider. Move and look values are cached from performed
 * and canceled callbacks, sprint is polled live, and a jump action is forwarded as an event. The
 * negative execution order runs its Awake and OnEnable before components at default order.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

[DefaultExecutionOrder(-100)]
    public sealed class PlayerInputManager : MonoBehaviour, IInputProvider
    {

        private PlayerInputs _controls;

        public Vector2 MoveDirection { get; private set; }
        /// <summary>
        /// Read on demand, so sprint follows the current button state without needing a cached
        /// field.
        /// </summary>
        public bool IsSprinting => _controls.Player.Sprint.IsPressed();
        public Vector2 LookDelta { get; private set; }
        
        public event Action OnJump;

        private void Awake()
        {
            _controls = new PlayerInputs();
            // Handlers are attached once in Awake. OnEnable and OnDisable only switch the actions
            // on and off, so disabling never loses the subscriptions.
            _controls.Player.Move.performed += OnMovePerformed;
            _controls.Player.Move.canceled += OnMoveCanceled;
            _controls.Player.Jump.performed += OnJumpPerformed;
            _controls.Player.Look.performed += OnLookPerformed;
            _controls.Player.Look.canceled += OnLookCanceled;
        }

        private void OnEnable()
        {
            _controls.Enable();
        }

        private void OnDisable()
        {
            _controls.Disable();
        }

        private void OnDestroy()
        {
            // Detaches the same handlers before Dispose releases the generated action assets.
            _controls.Player.Move.performed -= OnMovePerformed;
            _controls.Player.Move.canceled -= OnMoveCanceled;
            _controls.Player.Jump.performed -= OnJumpPerformed;
            _controls.Player.Look.performed -= OnLookPerformed;
            _controls.Player.Look.canceled -= OnLookCanceled;
            _controls.Dispose();
        }

        private void OnMovePerformed(InputAction.CallbackContext context)
        {
            MoveDirection = context.ReadValue<Vector2>();
        }

        private void OnMoveCanceled(InputAction.CallbackContext context)
        {
            // Resetting on cancel makes movement stop when the input is released, instead of
            // repeating the last value.
            MoveDirection = Vector2.zero;
        }

        private void OnLookPerformed(InputAction.CallbackContext context)
        {
            LookDelta = context.ReadValue<Vector2>();
        }

        private void OnLookCanceled(InputAction.CallbackContext context)
        {
            // Clearing the look delta on cancel stops the camera from continuing to turn with a
            // stale delta after the mouse stops.
            LookDelta = Vector2.zero;
        }

        private void OnJumpPerformed(InputAction.CallbackContext context)
        {
            OnJump?.Invoke();
        }

}
