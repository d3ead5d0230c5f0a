// Stand-in for Unity's engine API (UnityEngine): input (mouse, touches, keys), set by the host for the coming frames.
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    public static Vector3 mousePosition;
    // mouseHeld: GetMouseButton(0). mouseUp: GetMouseButtonUp(0), cleared after one frame. (The scripts ask only
    // about button 0.)
    public static bool mouseHeld, mouseUp;
    // Not cleared by the engine.
    public static Touch[] touches = new Touch[0];
    // GetKeyUp(k); cleared after one frame.
    public static List<KeyCode> keysUp = new();

    public static bool GetMouseButton(int button) => mouseHeld;
    public static bool GetMouseButtonUp(int button) => mouseUp;
    public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

    internal static void Defaults()
    {
        mousePosition = Vector3.zero;
        mouseHeld = mouseUp = false;
        touches = new Touch[0];
        keysUp.Clear();
    }
}

public struct Touch
{
    public int fingerId;
    public TouchPhase phase;
    public Vector2 position, deltaPosition;
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
}
