using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tells scene-sprite input whether the pointer is on the UI.
/// </summary>
public static class InputUtil
{
    /// <summary>
    /// Set while a full-screen overlay (Loading) covers the scene.
    /// </summary>
    public static bool isOnUI;

    public static bool CheckMouseOnUI()
    {
        return isOnUI || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject());
    }

    /// <summary>
    /// The camera that sees a UI element: its canvas's camera, else the main camera.
    /// </summary>
    public static Camera GetEventCamera(Component ui)
    {
        Canvas canvas = ui.GetComponentInParent<Canvas>();
        return canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
    }
}
