/*
 * Abstracts player input into polled movement, sprint and look values plus a jump event.
 */
using System;
using UnityEngine;

public interface IInputProvider
    {
        Vector2 MoveDirection { get; }
        bool IsSprinting { get; }
        Vector2 LookDelta { get; }

        event Action OnJump;
    }
