// Scene 3, the editor (edit version only): the step panels and pickers, the pooled block grid, the map generator.
using EZObjectPools;
using UnityEngine;
using UnityEngine.UI;

public static class EditScene
{
    public static void Build()
    {
        SceneKit.Manager();
        SceneKit.MainCamera();

        var canvas = SceneKit.Make("Canvas", null, typeof(RectTransform));
        var ui = canvas.AddComponent<M_EditUIManager>();
        ui.gameExitPanel = SceneKit.Add<Image>("gameExitPanel", canvas.transform).gameObject;
        ui.rateUsPanel = SceneKit.Add<Image>("rateUsPanel", canvas.transform).gameObject;
        SceneKit.Fill(ui, canvas.transform);
        foreach (var g in new[] { ui.saveLoadingPanel, ui.gameExitPanel, ui.rateUsPanel, ui.gamePausePanel.gameObject }) g.SetActive(false);
        foreach (var t in new[] { ui.gamePausePopUp, ui.gameExitPopUp.transform, ui.rateUsPopUp.transform }) t.localScale = Vector3.zero;

        // The board: 5 world units between the pivots, so a 5 x 5 map has 1-unit (128-pixel) cells around the centre.
        var flow = SceneKit.Make("EditGameFlow", null).AddComponent<O_EditGameFlow>();
        flow.editUIManager = ui;
        flow.o_map = SceneKit.Make("Map", null).transform;
        flow.mapPivotUpLeft = SceneKit.At("mapPivotUpLeft", null, -2.5f, 2.5f);
        flow.mapPivotRightDown = SceneKit.At("mapPivotRightDown", null, 2.5f, -2.5f);
        flow.aimBlockSprite = new Sprite("aimBlock");
        flow.roadBlockSprite = SceneKit.RoadSprites();
        flow.aimBlockColor = SceneKit.AimColors();
        flow.blockPool = SceneKit.Make("BlockPool", flow.o_map).AddComponent<EZObjectPool>();
        flow.blockPool.poolSize = 25;
        flow.blockPool.template = BlockTemplate(flow.blockPool.transform);

        // The stage-layout generator sits in this scene and writes its files each time the scene starts.
        SceneKit.Make("CreateMap", null).AddComponent<O_CreateMap>();
    }

    // Children: 0 sprite, 1 empty marker, 2 lock, 3 background; a 1 x 1 box for the raycast. Kept inactive.
    static GameObject BlockTemplate(Transform parent)
    {
        var b = SceneKit.Make("EditBlock", parent);
        SceneKit.Add<SpriteRenderer>("Sprite", b.transform);
        SceneKit.Add<Text>("EmptyMark", b.transform).text = "EMPTY";
        SceneKit.Add<SpriteRenderer>("Lock", b.transform);
        SceneKit.Add<SpriteRenderer>("Back", b.transform);
        b.AddComponent<BoxCollider2D>();
        b.AddComponent<O_EditBlock>();
        b.SetActive(false);
        return b;
    }
}
