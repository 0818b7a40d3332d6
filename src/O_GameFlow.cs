using UnityEngine;

/// <summary>
/// The in-game board: builds the stage from pooled blocks, turns them on touch and checks the routes.
/// </summary>
public class O_GameFlow : MonoBehaviour
{
    public bool isInitBlockScale;
}
