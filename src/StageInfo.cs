using System;

/// <summary>
/// One stage as O_EditGameFlow saves it. Each string array has one string per row and one
/// character per cell; aimType uses letters ('A' is NO_AIM), the others digits.
/// </summary>
[Serializable]
public class StageInfo
{
    public int mapScaleWidth;
    public int mapScaleHeight;
    public string[] blockType;
    public string[] aimType;
    public string[] roadType;
    public string[] lockType;
    public string[] quastion;
    // Answer routes: comma-separated coordinates, routes separated by '/'.
    public string answerCoorX;
    public string answerCoorY;
    public int gameMode;
    public int goldenTime;
    public float goldenMove;
    public int givenTime;
    public float givenMove;
}
