using UnityEngine;

/// <summary>
/// The touch layer over the pack map: turns one-finger drags and two-finger pinches into events.
/// </summary>
public class O_DragPackTouchPanel : MonoBehaviour
{
    public bool isPackButtonPossible;
}
