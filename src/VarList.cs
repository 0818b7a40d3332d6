using UnityEngine;

/// <summary>
/// Game-wide constants. Colour arrays are indexed by pack number 1 to 7; index 0 is unused.
/// </summary>
public static class VarList
{
    // The running data version; a stored startVer lower than this marks a player from before the
    // tier upgrade.
    public const int nowVer = 2;

    public const int allPackCount = 7;

    // Seconds without a hint before the hint object is offered again.
    public const int hintTime = 30;
    // Moves (or seconds) left at which the limit warning starts.
    public const int warningMove = 5;
    // Seconds left at which the clock ticks every second.
    public const int warningTime = 5;

    // Interstitials: below deadLine1 cleared stages of pack 1 one in intersAdsMax1 clears shows an
    // ad, up to deadLine2 one in intersAdsMax2, above it every clear.
    public const int interAdsdeadLine1 = 10;
    public const int interAdsdeadLine2 = 30;
    public const int intersAdsMax1 = 3;
    public const int intersAdsMax2 = 2;

    public const int showRateVisitCount = 3;

    // Gauge fill: solving every colour fills to the clear point, the bonus fills the rest.
    public const float inGameGaugeClearPos = 0.6f;
    public const float inGameGaugeTier1Pos = 0.6f;
    public const float inGameGaugeTier2Pos = 0.8f;
    public const float inGameGaugeTier3Pos = 1f;
    public const float tier3GaugeUpTime = 1f;

    // Pinch zoom limits of the pack map.
    public const float adjustPanelScaleMin = 1f;
    public const float adjustPanelScaleMax = 2.5f;

    //                                          pack1     pack2     pack3     pack4     pack5     pack6     pack7
    public static readonly Color[] mainColor1 = Pack("E3F2FB", "E6F5E4", "FBF0DE", "EFE7F8", "FBE6E4", "E2F7F7", "E4E6F2");
    public static readonly Color[] mainColor2 = Pack("3C8DC5", "4A9D4C", "D98B2B", "8A5CC2", "C9463D", "2FA7A9", "3B4A8C");
    public static readonly Color[] mainColor3 = Pack("2A6A99", "35763A", "A9681C", "664292", "963129", "1F7E80", "27315F");
    public static readonly Color[] pointColor1 = Pack("FFB640", "FFD54A", "4FC3F7", "FF8A65", "FFE066", "FF7FA8", "FFCF40");
    public static readonly Color[] pointColor2 = Pack("CC8A20", "C9A42A", "2F93C4", "C86440", "C9AE3A", "C95780", "C99E20");
    public static readonly Color[] textColor = Pack("FFFFFF", "FFFFFF", "FFFFFF", "FFFFFF", "FFFFFF", "FFFFFF", "FFFFFF");
    public static readonly Color[] inGameButtonColor1 = Pack("4F9FD6", "5CB05E", "E89D3E", "9B6ED3", "D9584E", "41B8BA", "4D5C9E");
    public static readonly Color[] inGameButtonColor2 = Pack("2A6A99", "35763A", "A9681C", "664292", "963129", "1F7E80", "27315F");
    public static readonly Color[] infoCountPanelColor = Pack("D3E8F6", "D6ECD4", "F6E3C6", "E2D6F0", "F5D4D0", "D0EEEF", "D3D7EA");
    public static readonly Color[] infoPanelTextColor = Pack("2A6A99", "35763A", "A9681C", "664292", "963129", "1F7E80", "27315F");
    public static readonly Color[] moveTextColor = Pack("1E4F73", "27582B", "7E4E15", "4C316D", "70251F", "175E60", "1D2547");
    public static readonly Color[] bestTextColor = Pack("6FA9D2", "7DBA7F", "E3AE6C", "AE8DD8", "DC857E", "6FC5C7", "7A86B8");
    public static readonly Color[] hintCountBackColor = Pack("FF5A5A", "FF5A5A", "FF5A5A", "FF5A5A", "FF5A5A", "FF5A5A", "FF5A5A");
    public static readonly Color[] stageSelectBackColor = Pack("BFDDF1", "C4E3C1", "F3D7AE", "D5C4EA", "F1C2BD", "BCE6E7", "C0C6E0");

    // Index 0 is white and unused; the given colours follow from index 1.
    static Color[] Pack(params string[] hex)
    {
        Color[] colors = new Color[hex.Length + 1];
        colors[0] = new Color(1f, 1f, 1f);
        for (int i = 0; i < hex.Length; i++)
        {
            int v = System.Convert.ToInt32(hex[i], 16);
            colors[i + 1] = new Color(((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f);
        }
        return colors;
    }
}
