using System;
using UnityEngine.InputSystem;

/// <summary>
/// The project's input actions, in the shape of the Input System's generated wrapper: the Player map
/// with Move (W/A/S/D), Look (mouse delta), Jump (Space) and Sprint (Left Shift).
/// </summary>
public class PlayerInputs : IDisposable
{
    public readonly PlayerActions Player = new PlayerActions();

    public class PlayerActions
    {
        public readonly InputAction Move = new InputAction("<Keyboard>/w", "<Keyboard>/s", "<Keyboard>/a", "<Keyboard>/d");
        public readonly InputAction Look = new InputAction("<Mouse>/delta");
        public readonly InputAction Jump = new InputAction("<Keyboard>/space");
        public readonly InputAction Sprint = new InputAction("<Keyboard>/leftShift");

        internal InputAction[] All => new[] { Move, Look, Jump, Sprint };
    }

    public void Enable()
    {
        foreach (var action in Player.All)
            action.Enable();
    }

    public void Disable()
    {
        foreach (var action in Player.All)
            action.Disable();
    }

    public void Dispose() => Disable();
}
