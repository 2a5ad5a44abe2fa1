/*
 * Moves a Rigidbody player from an input provider on the same object. Each physics step checks the
 * ground and then sets horizontal velocity; jumps arrive through the provider's event and are
 * applied only when grounded.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public sealed class PlayerController : MonoBehaviour
    {
        private Rigidbody _rigidbody;
        private IInputProvider _inputProvider;
        private bool _isGrounded;

        [Header("Movement Settings")]
        [SerializeField] private float _moveSpeed = 8f;
        [SerializeField] private float _jumpForce = 5f;
        [SerializeField] private float _sprintMultiplier = 2f;

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
            _inputProvider = GetComponent<IInputProvider>();
            
            // Without a provider the jump subscription is skipped, but Move still reads it in
            // every physics step.
            if (_inputProvider == null)
                Debug.LogError("IInputProvider не найден на объекте!");
        }

        private void OnEnable()
        {
            if (_inputProvider != null)
                _inputProvider.OnJump += HandleJump;
        }

        private void OnDisable()
        {
            if (_inputProvider != null)
                _inputProvider.OnJump -= HandleJump;
        }

        private void FixedUpdate()
        {
            CheckGrounded();
            Move();
        }

        private void Move()
        {
            Vector2 moveDirection = _inputProvider.MoveDirection;
            float currentSpeed = _inputProvider.IsSprinting ? _moveSpeed * _sprintMultiplier : _moveSpeed;
            Vector3 moveVector = transform.right * moveDirection.x + transform.forward * moveDirection.y;
            // Only X and Z are overwritten and Y is kept, so gravity and jumps carry on. Example:
            // speed 8 × sprint 2 gives 16 units per second along the input direction relative to
            // the body.
            _rigidbody.linearVelocity = new Vector3(moveVector.x * currentSpeed, _rigidbody.linearVelocity.y, moveVector.z * currentSpeed);
        }

        private void HandleJump()
        {
            if (_isGrounded)
            {
                // Zeroing vertical velocity first makes each jump the same height even while the
                // body is still moving down. The impulse adds 5 divided by mass to upward speed.
                _rigidbody.linearVelocity = new Vector3(_rigidbody.linearVelocity.x, 0, _rigidbody.linearVelocity.z);
                _rigidbody.AddForce(Vector3.up * _jumpForce, ForceMode.Impulse);
            }
        }

        private void CheckGrounded()
        {
            float rayLength = 1.1f;
            // Any collider within 1.1 units straight below the pivot counts as ground, so the
            // pivot must sit roughly one unit above the feet.
            _isGrounded = Physics.Raycast(transform.position, Vector3.down, rayLength);
        }

    }
