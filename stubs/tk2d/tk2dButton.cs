// Stand-in for 2D Toolkit's tk2dButton: raises ButtonDownEvent on touch down and ButtonPressedEvent
// on release. There are no touches here; Tap() does both in turn.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonPressedEvent;

    // A hidden button cannot be touched, and one hidden by its down handler is never released.
    public void Tap()
    {
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogWarning("tk2dButton " + name + " is not active; tap ignored");
            return;
        }
        if (ButtonDownEvent != null)
        {
            ButtonDownEvent(this);
        }
        if (this != null && gameObject.activeInHierarchy && ButtonPressedEvent != null)
        {
            ButtonPressedEvent(this);
        }
    }
}
