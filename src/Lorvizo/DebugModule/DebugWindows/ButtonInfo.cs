/*
 * A plain data holder that pairs a button label with its click callback and an integer ID, which
 * defaults to -1.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Lorvizo.DebugModule.DebugWindows
{


public class ButtonInfo
{
    public string Name;
    public UnityAction OnClickEvent;
    public int ID; 

    public ButtonInfo(string _name, UnityAction _onClickEvent, int _id = -1)
    {
        Name = _name;
        OnClickEvent = _onClickEvent;
        ID = _id;
    }
}
}
