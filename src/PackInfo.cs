/*
 * Serializable fields for one pack, with no logic of its own.
 */
using System;

[Serializable]
public class PackInfo
{
    public int packIndex;
    public string packName;
    public int stageCount;
    public int giftStageGap;
}
