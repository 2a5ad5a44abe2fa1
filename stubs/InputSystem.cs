// Stand-in for Unity's Input System package (UnityEngine.InputSystem): the keyboard, the mouse and
// input actions bound to them by path ("<Keyboard>/w", "<Mouse>/delta"). The host presses keys and
// moves the mouse; at the start of each engine frame the devices take the new state, then each
// enabled action whose value changed raises performed (a non-zero value) or canceled (back to zero).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class KeyControl
    {
        internal bool down;

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        public bool wasReleasedThisFrame { get; private set; }

        internal void Update()
        {
            wasPressedThisFrame = down && !isPressed;
            wasReleasedThisFrame = !down && isPressed;
            isPressed = down;
        }
    }

    public class Keyboard
    {
        private readonly Dictionary<string, KeyControl> _keys =
            new[] { "w", "a", "s", "d", "space", "leftShift", "tab", "e" }.ToDictionary(k => k, k => new KeyControl());

        public static Keyboard current { get; private set; } = new Keyboard();

        public KeyControl this[string key] => _keys[key];
        public KeyControl tabKey => this["tab"];
        public KeyControl eKey => this["e"];

        /// <summary>For the host: holds or releases a key by its name.</summary>
        public void Set(string key, bool down) => this[key].down = down;

        internal static void Reset() => current = new Keyboard();
        internal void Update() { foreach (var key in _keys.Values) key.Update(); }
    }

    public class Mouse
    {
        private Vector2 _pending;

        public static Mouse current { get; private set; } = new Mouse();
        public Vector2 delta { get; private set; }

        /// <summary>For the host: adds to the delta of the next frame.</summary>
        public void Move(Vector2 delta) => _pending = new Vector2(_pending.x + delta.x, _pending.y + delta.y);

        internal static void Reset() => current = new Mouse();
        internal void Update()
        {
            delta = _pending;
            _pending = Vector2.zero;
        }
    }

    public class InputAction
    {
        private static readonly List<InputAction> _enabled = new List<InputAction>();
        private readonly string[] _bindings;
        private Vector2 _value;

        // One binding for a button or the mouse delta; four for a 2D vector made of up, down, left and
        // right, normalized.
        public InputAction(params string[] bindings) => _bindings = bindings;

        public event Action<CallbackContext> performed, canceled;

        public void Enable() { if (!_enabled.Contains(this)) _enabled.Add(this); }
        public void Disable() => _enabled.Remove(this);
        public bool IsPressed() => !_value.Equals(Vector2.zero);

        private Vector2 Read()
        {
            if (_bindings.Length == 4)
                return new Vector2(Key(_bindings[3]) - Key(_bindings[2]), Key(_bindings[0]) - Key(_bindings[1])).normalized;
            return _bindings[0] == "<Mouse>/delta" ? Mouse.current.delta : new Vector2(Key(_bindings[0]), 0f);
        }

        private static float Key(string path) => Keyboard.current[path.Substring("<Keyboard>/".Length)].isPressed ? 1f : 0f;

        internal static void UpdateDevices()
        {
            Keyboard.current.Update();
            Mouse.current.Update();
            foreach (var action in _enabled.ToArray())
            {
                Vector2 value = action.Read();
                if (value.Equals(action._value))
                    continue;
                action._value = value;
                (value.Equals(Vector2.zero) ? action.canceled : action.performed)?.Invoke(new CallbackContext(action));
            }
        }

        internal static void ResetDevices()
        {
            Keyboard.Reset();
            Mouse.Reset();
            _enabled.Clear();
        }

        public struct CallbackContext
        {
            private readonly InputAction _action;

            internal CallbackContext(InputAction action) => _action = action;

            public T ReadValue<T>() => (T)(object)_action._value;
        }
    }
}
