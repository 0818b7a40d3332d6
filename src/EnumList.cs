namespace EnumList
{
    // The numeric values are stored in the stage files, so the order must not change.
    public enum BlockType { AIM_BLOCK, ROAD_BLOCK, EMPTY_BLOCK }

    // One value per route colour after NO_AIM; aimBlockColor arrays hold one colour per value.
    public enum AimType { NO_AIM, RED, BLUE, GREEN, YELLOW, PURPLE, ORANGE }

    public enum RoadType { NO_ROAD, UP_DOWN, LEFT_RIGHT, UP_RIGHT, RIGHT_DOWN, LEFT_DOWN, UP_LEFT }

    public enum LockType { UNLOCK, LOCK }

    // A block's turn in quarter steps clockwise; O_Block.TouchBlock wraps 3 back to 0.
    public enum NowDir { UP, RIGHT, DOWN, LEFT }

    public enum ComingDir { START_BLOCK, UP, DOWN, LEFT, RIGHT }

    public enum EditStep { EDIT_STEP01, EDIT_STEP02, EDIT_STEP03, EDIT_STEP04 }

    public enum GameMode { MOVE_LIMIT, TIME_LIMIT }

    // Build indices of the scenes that CHANGE_SCENE loads.
    public enum ScenceIndex { SCENE_INDEX_MAIN = 2, SCENE_INDEX_EDIT = 3 }

    public enum TiTleState { TITLE_STATE_0, TITLE_STATE_1, TITLE_STATE_2 }
}
