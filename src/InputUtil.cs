using UnityEngine.EventSystems;

public static class InputUtil
{
    /// <summary>
    /// Set once the pointer has been found over the UI.
    /// </summary>
    public static bool isOnUI;

    public static bool CheckMouseOnUI()
    {
        isOnUI = isOnUI || EventSystem.current.IsPointerOverGameObject();
        return isOnUI;
    }
}
