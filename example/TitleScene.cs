// Scene 1, the title.
using UnityEngine;

public static class TitleScene
{
    public static void Build()
    {
        SceneKit.Manager();
        SceneKit.MainCamera();
    }
}
