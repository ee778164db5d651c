/*
 * Forwards EventSystem pointer-down and pointer-up events on this GameObject to callbacks set
 * through the two setters. Either callback may be left unset, and it is then skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Lorvizo.DebugModule.DebugWindows
{
public class InputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool pointerDown = false;
    UnityAction pointerUpAction;
    UnityAction pointerDownAction;

    public void SetPointerUpAction(UnityAction _pointerUpAction)
    {
        pointerUpAction = _pointerUpAction;
    }

    public void SetPointerDownAction(UnityAction _pointerDownAction)
    {
        pointerDownAction = _pointerDownAction;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
        if(pointerDownAction != null)
            pointerDownAction();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Because of this flag, an up event runs its callback only after a down on this object,
        // and only once for each down.
        if (pointerDown)
        {
            pointerDown = false;
            if(pointerUpAction != null)
                pointerUpAction();
        }
    }
}
}
