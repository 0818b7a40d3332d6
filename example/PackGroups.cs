// One pack's planet: an O_PackGroup with its gift items and the badge movers its DoMoveCustum turns on and off.
// The title puts one under each pack button; the in-game scene registers them as the PackGroup/PackGroup{n} prefabs.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one pack's planet from its packInfo entry, with gift items and badge movers laid out
/// around it.
/// </summary>
public static class PackGroups
{
    public static GameObject Make(int pack, Transform parent)
    {
        // The pack info JSON is read again on every call. pack is 1-based, so pack 0 or a pack
        // past the list's end throws.
        var info = JsonHelper.FromJson<PackInfo>(((TextAsset)Resources.Load("PackInfo/packInfo")).text)[pack - 1];
        var root = SceneKit.Make("PackGroup" + pack, parent, typeof(Image));
        root.GetComponent<Image>().sprite = new Sprite("planet" + pack);
        var group = root.AddComponent<O_PackGroup>();
        // The item count uses integer division: 30 stages with a gift gap of 10 give 3 items. A
        // gap of 0 throws DivideByZeroException.
        group.items = new GameObject[info.stageCount / info.giftStageGap];
        for (int k = 0; k < group.items.Length; k++)
        {
            group.items[k] = SceneKit.Make("Item" + (k + 1), root.transform, typeof(Image));
            // Items start at x -0.3 and step by 0.3, so three items sit at -0.3, 0 and 0.3.
            group.items[k].transform.localPosition = new Vector3(-0.3f + 0.3f * k, 0.4f, 0);
        }
        var badge = SceneKit.Make("Badge", root.transform, typeof(Image)).AddComponent<O_BadgeScaleChange>();
        badge.scaleTime = 0.5f; badge.scaleCoolTime = 1f; badge.scaleAmount = 0.1f;
        var cloud = SceneKit.Make("Cloud", root.transform, typeof(Image), typeof(Animator)).AddComponent<O_BadgeFadeMoveObject>();
        cloud.transform.localPosition = new Vector3(-0.4f, 0.2f, 0);
        // The cloud moves 0.3 right and 0.05 up over 3 seconds, pausing 1 second between moves.
        cloud.rightMoveAmount = 0.3f; cloud.upMoveAmount = 0.05f; cloud.coolTime = 1f; cloud.moveTime = 3f;
        var ship = SceneKit.Make("Ship", root.transform, typeof(Image)).AddComponent<O_BadgePositionMove>();
        ship.transform.localPosition = new Vector3(0.4f, -0.3f, 0);
        ship.isTurnDir = true; ship.isFirstRightDir = true; ship.isIncreaseDirFirst = true;
        // The ship moves 0.2 over 1 second, pauses 0.5 seconds, and turns around.
        ship.moveAmount = 0.2f; ship.moveTime = 1f; ship.moveCoolTime = 0.5f;
        var arrow = SceneKit.Make("Arrow", root.transform, typeof(Image)).AddComponent<O_Arrow>();
        arrow.transform.localPosition = new Vector3(0, 0.6f, 0);
        // The arrow bobs 0.05, starting upward, each 0.5 seconds.
        arrow.amount = 0.05f; arrow.isFirstUp = true; arrow.time = 0.5f;
        return root;
    }
}
