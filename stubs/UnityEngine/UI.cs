// Stand-in for Unity's UI, events, TextMeshPro and Input System: values that the host sets and prints.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent<T>
    {
        event UnityAction<T> calls;

        public void AddListener(UnityAction<T> call) => calls += call;
        public void Invoke(T arg) => calls?.Invoke(arg);
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float _value;

        public float value
        {
            get => _value;
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (v != _value)
                {
                    _value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// SetNativeSize reads sprite.size with no null check and writes a sizeDelta kept on the
        /// Image, whereas Unity's version does nothing without a sprite and sizes the RectTransform
        /// from the sprite's rect.
        /// </summary>
        public void SetNativeSize() => sizeDelta = sprite.size;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        void OnEnable() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.Component
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        public readonly UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int _value;

        /// <summary>Kept within the options; a change fires onValueChanged.</summary>
        public int value
        {
            get => _value;
            set
            {
                int v = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (v != _value)
                {
                    _value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        int pressedFrame = -1;
        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame => isPressed && pressedFrame == Time.frameCount;

        /// <summary>Set by the host before a frame: a key that goes down counts as pressed on that frame.</summary>
        public void Hold(bool down)
        {
            isPressed = down;
            // The frame is recorded on every call, so Hold(true) while the key is already held
            // counts as a new press, unlike the Input System, where only the frame a key goes down
            // counts.
            pressedFrame = Time.frameCount;
        }
    }

    public class StickControl
    {
        public Vector2 value;

        public Vector2 ReadValue() => value;
    }

    public class Keyboard
    {
        public static Keyboard current = new Keyboard();
        public readonly ButtonControl aKey = new(), dKey = new(), wKey = new(), sKey = new(), mKey = new(), iKey = new(), escapeKey = new(), anyKey = new();
    }

    /// <summary>Null until the host connects one.</summary>
    public class Gamepad
    {
        public static Gamepad current;
        public readonly StickControl leftStick = new StickControl();
        public readonly ButtonControl startButton = new ButtonControl(), selectButton = new ButtonControl();
    }
}

// Namespaces that the scripts name in using lines only.
namespace UnityEngine.InputSystem.LowLevel { class Placeholder { } }
namespace UnityEngine.InputSystem.Layouts { class Placeholder { } }
namespace UnityEngine.InputSystem.Utilities { class Placeholder { } }
namespace UnityEngine.Bindings { class Placeholder { } }
namespace UnityEngine.Scripting { class Placeholder { } }
namespace UnityEngine.U2D { class Placeholder { } }
