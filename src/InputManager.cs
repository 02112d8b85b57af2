/*
 * Routes UI button presses to side switches on SideManager.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    [SerializeField] private SideManager _sideManager;

    public void Right()
    {
        _sideManager.SwitchRight();
    }

    public void Left()
    {
        _sideManager.SwitchLeft();
    }
    /// <summary>
    /// The single button toggles between sides, and goes right when no side has been chosen yet.
    /// </summary>
    public void Button()
    {
        if (_sideManager.GetSideType() == SideManager.SideType.Left)
        {
            _sideManager.SwitchRight();
        }
        else if (_sideManager.GetSideType() == SideManager.SideType.Right)
        {
            _sideManager.SwitchLeft();
        }
        else
        {
            _sideManager.SwitchRight();
        }
    }

}
