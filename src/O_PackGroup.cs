using UnityEngine;

/// <summary>
/// A pack's planet with its gift items.
/// </summary>
public class O_PackGroup : MonoBehaviour
{
    public void InitPackGroup(int pack, bool isTitle)
    {
    }

    public void GainItem(int index)
    {
    }

    public void DoMoveCustum(bool isOn)
    {
    }
}
