// Stand-in for 2D Toolkit's tk2dButton: raises ButtonDownEvent on touch down and ButtonPressedEvent
// on release. There are no touches here: Tap() stands for both, and the button answers it in its
// next Update, as a real button answers a touch (after the Start of a script that just appeared).
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonPressedEvent;

    private bool tapped;

    public void Tap()
    {
        tapped = true;
    }

    // A button hidden by its down handler is never released.
    void Update()
    {
        if (!tapped)
        {
            return;
        }
        tapped = false;
        if (ButtonDownEvent != null)
        {
            ButtonDownEvent(this);
        }
        if (gameObject.activeInHierarchy && ButtonPressedEvent != null)
        {
            ButtonPressedEvent(this);
        }
    }
}
