using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parts of a text button that are coloured per pack.
/// </summary>
public class O_ButtonText : MonoBehaviour
{
    public Image buttonImage;
    public Image bottomImage;
    public Text buttonText;
}
