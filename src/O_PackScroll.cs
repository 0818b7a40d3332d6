using UnityEngine;

/// <summary>
/// The parent of the pack panel: moves it sideways and centres a chosen pack.
/// </summary>
public class O_PackScroll : MonoBehaviour
{
}
