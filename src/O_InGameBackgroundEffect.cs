using UnityEngine;

/// <summary>
/// A background image that fades in and out forever.
/// </summary>
public class O_InGameBackgroundEffect : MonoBehaviour
{
    public void SetAlpha(float alpha, float time)
    {
    }
}
