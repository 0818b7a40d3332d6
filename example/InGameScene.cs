// Scene 2, the in-game board.
using UnityEngine;

public static class InGameScene
{
    public static void Build()
    {
        SceneKit.Manager();
        SceneKit.MainCamera();
    }

    // The PackGroup prefabs that Resources.Load finds.
    public static void RegisterPrefabs()
    {
    }
}
