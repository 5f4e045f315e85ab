// Stand-in for the EasyTouch plug-in's on-screen controls (not its code): buttons and a joystick the host presses and moves.
using UnityEngine;
using UnityEngine.Events;

/// <summary>The host drives it: onDown once, onPressed each held frame, onUp on release.</summary>
[RequireComponent(typeof(RectTransform))]
public class ETCButton : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent(), onPressed = new UnityEvent(), onUp = new UnityEvent();
    public Sprite normalSprite, pressedSprite;
}

public class ETCAxis
{
    public float axisValue;
}

/// <summary>The host sets axisX/axisY.axisValue (-1..1) while it holds the stick.</summary>
[RequireComponent(typeof(RectTransform))]
public class ETCJoystick : MonoBehaviour
{
    public RectTransform thumb;
    public ETCAxis axisX = new ETCAxis(), axisY = new ETCAxis();
}

/// <summary>Finds a control in the scene by its object's name.</summary>
public static class ETCInput
{
    public static ETCButton GetControlButton(string ctrlName) => Get<ETCButton>(ctrlName);
    public static ETCJoystick GetControlJoystick(string ctrlName) => Get<ETCJoystick>(ctrlName);
    static T Get<T>(string n) where T : Component
    {
        foreach (var g in Engine.Objects())
            if (g.name == n && g.GetComponent<T>() is T c) return c;
        return null;
    }
}
