using UnityEngine;

/// <summary>
/// The stage list of the chosen pack.
/// </summary>
public class O_StageScroll : MonoBehaviour
{
    public void OnInitStageButtons(int pack)
    {
    }
}
