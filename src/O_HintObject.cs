using UnityEngine;

/// <summary>
/// The hint offer that appears in-game.
/// </summary>
public class O_HintObject : MonoBehaviour
{
    public void InteractionFalse()
    {
    }

    public void Show()
    {
    }
}
