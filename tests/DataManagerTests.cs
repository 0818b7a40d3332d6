using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class DataManagerTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "datamanager-" + Guid.NewGuid().ToString("N"));

    public DataManagerTests()
    {
        EngineHost.Reset();
        Application.persistentDataPath = dir;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    // The Manager object as every scene holds it, up to M_DataManager; one frame runs the Starts.
    static M_DataManager BuildManager(PackInfo[] packInfo = null)
    {
        GameObject manager = null;
        EngineHost.Build(() => manager = new GameObject("Manager", typeof(M_GameManager), typeof(M_EventManager), typeof(M_DataManager)));
        if (packInfo != null) manager.GetComponent<M_DataManager>().dbUser.packInfo = packInfo; // as the scene sets it
        EngineHost.Step();
        return manager.GetComponent<M_DataManager>();
    }

    static KeyValuePair<int, int> S(int pack, int stage) => new KeyValuePair<int, int>(pack, stage);

    [Fact]
    public void SavedProgressOnlyImprovesAndUpgradesAnOlderPlayerOnce()
    {
        // An older player's save: version below now, pack 1 cleared to 40, a gold on 1-2,
        // pack 6 not owned, no upgrade marker.
        ObscuredPrefs.SetInt("visitCount", 4);
        ObscuredPrefs.SetInt("startVer", VarList.nowVer - 1);
        ObscuredPrefs.SetInt("bestStage1", 40);
        ObscuredPrefs.SetInt("bestStage2", 2);
        ObscuredPrefs.SetInt("bestStage6", 3);
        ObscuredPrefs.SetBool("packGain2", true);
        ObscuredPrefs.SetInt("tier1_2", 3);
        EngineHost.Reset();

        M_DataManager data = BuildManager();
        Assert.Same(data, M_DataManager.Instance);
        Assert.False(data.dbUser.isNewUser);
        Assert.Equal(4, data.dbUser.visitCount);
        Assert.Equal(30, data.GetBestStage(1));
        Assert.Equal(1, data.GetTier(S(1, 1)));
        Assert.Equal(3, data.GetTier(S(1, 2)));
        Assert.Equal(1, data.GetTier(S(1, 30)));
        Assert.Equal(-1, data.GetTier(S(1, 31)));
        Assert.Equal(1, data.GetTier(S(2, 2)));
        Assert.Equal(-1, data.GetTier(S(6, 1)));

        // A tier only rises, a best move only falls, a best stage only rises.
        Assert.True(data.SetTier(S(1, 1), 2));
        Assert.False(data.SetTier(S(1, 1), 1));
        Assert.True(data.SetBestMove(S(1, 1), 10));
        Assert.False(data.SetBestMove(S(1, 1), 12));
        Assert.True(data.SetBestMove(S(1, 1), 8));
        data.SetBestStage(1, 31);
        data.SetBestStage(1, 20);
        // An owned pack is never taken away; the one-argument form owns it.
        data.SetPackGain(7, true);
        data.SetPackGain(7, false);
        data.SetPackGain(6);
        Assert.Equal(1, data.GetPackGain(7));

        // A fresh run reads the saved file again; the upgrade does not run twice.
        EngineHost.Reset();
        data = BuildManager();
        Assert.Equal(2, data.GetTier(S(1, 1)));
        Assert.Equal(8, data.GetBestMove(S(1, 1)));
        Assert.Equal(31, data.GetBestStage(1));
        Assert.Equal(1, data.GetPackGain(7));
        Assert.Equal(1, data.GetPackGain(6));
        Assert.Equal(-1, data.GetTier(S(6, 1)));
    }

    [Fact]
    public void AFreshInstallKeepsThePackListSetOnTheManager()
    {
        M_DataManager data = BuildManager(JsonHelper.FromJson<PackInfo>(((TextAsset)Resources.Load("PackInfo/packInfo")).text));
        Assert.Equal("5_STAGE_0", data.GetBestPackStageString());
        Assert.False(data.IsShowComingSoon());
    }
}
