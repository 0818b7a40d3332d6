// Scene 3, the editor (edit version only).
using UnityEngine;

public static class EditScene
{
    public static void Build()
    {
        SceneKit.Manager();
        SceneKit.MainCamera();
    }
}
