using UnityEngine;

/// <summary>
/// A 2D menu button. Its type tells MenuManager how a touch on it acts: 2 is a sub-option in the scrolling
/// menu, 3 a button that acts while held down.
/// </summary>
public class GUIButtons : MonoBehaviour
{
    public int ButtonID;
    public int buttonType;
    public Transform target;
    // Degrees a second; the sign gives the direction.
    public float rotationSpeed = 90f;

    public int GetButtonType()
    {
        return buttonType;
    }

    /// <summary>
    /// Called on every frame the button is held. The buttons of "RotateButtons" turn the character about the
    /// vertical axis.
    /// </summary>
    public void MaintainClick()
    {
        if (transform.parent && transform.parent.name == "RotateButtons")
        {
            target.Rotate(0, rotationSpeed * Time.deltaTime, 0);
        }
    }
}
