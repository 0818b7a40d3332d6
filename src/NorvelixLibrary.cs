/*
 * Defines the handler shape that every M_EventManager listener shares and the EVENT_TYPE keys it
 * routes by; each event's meaning and parameter type are set by the code that posts and handles
 * it, and the handler casts param back to that type.
 */
using UnityEngine;

namespace NorvelixLibrary
{
    /// <summary>
    /// Implemented by every object that receives events from M_EventManager.
    /// </summary>
    public interface IEventListener
    {
        /// <summary>
        /// Matches M_EventManager.OnEvent, so a listener passes this method straight to
        /// AddListener.
        /// </summary>
        void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null);
    }

    public class StateManager
    {
    }

    public class State
    {
    }
}

namespace NorvelixLibrary.EventList
{
    public enum EVENT_TYPE
    {
        // Managers and scenes
        INIT_EVENT_LISTENER_IN_MANAGER,
        CHANGE_SCENE,
        CHANGE_IN_GAME_SCENCE,
        /// <summary>
        /// O_GameFlow rebuilds its board one frame after this, once the blocks have gone back to
        /// the pool.
        /// </summary>
        RESET_EVENT,

        // Saved data
        UPDATE_IS_BGM_MUTE,
        UPDATE_IS_EFFECT_MUTE,
        /// <summary>
        /// Carries a signed change; a hint posts -1.
        /// </summary>
        UPDATE_DB_HINT_COUNT,
        UPDATE_DB_HINT_COUNT_APPLY,
        UPDATE_DB_IS_BUY_NO_ADS,
        UPDATE_DB_VISIT_COUNT,
        UPDATE_DB_INTERS_ADS_COUNT,
        UPDATE_BUY_PACK_INIT,
        VIDEO_REWARD,
        REWARD_EFFECT,

        // Title
        CHANGE_TITLE_STEP_STAGE,
        CHANGE_PACK_TO_PACK_SCROLL,
        CLICK_PACK_BUTTON_BUY,
        INIT_STAGE_BUTTONS,
        INACTIVE_STAGE_BUTTOM,
        STAGE_GOLD_PARTICLE_INACTIVE,
        GOLD_PARTICLE_CONTROL_STORE_PANEL,
        FRONT_THAN_UI_MEDAL_INACTIVE,
        MOVE_PACK_LIST_BAR,
        MOVE_PANEL_IN_DRAG,
        PACK_SELECT_BUTTONS_BEGIN_DRAG,
        PACK_SELECT_BUTTONS_DRAG,
        PACK_SELECT_BUTTONS_END_DRAG,
        DRAG_MOVE_PANEL_POINTER_DOWN,
        DRAG_MOVE_PANEL_DRAG,
        DRAG_MOVE_PANEL_POINTER_UP,
        SET_SCALE_PIVOT,
        CAMERA_SCALE_ADJUST_START,
        CAMERA_SCALE_ADJUST,
        FROM_MULTI_TOUCH_TO_ONE_TOUCH,
        TITLE_CAMERA_FOCUS_TRUE,
        TITLE_CAMERA_FOCUS_FALSE,
        TITLE_CAMERA_FOCUS_TRUE_TO_PANEL,
        TITLE_CAMERA_FOCUS_FALSE_TO_PANEL,
        TUTORIAL_COMPLETE,

        // In-game
        SET_STAGE_GAME_MODE,
        /// <summary>
        /// Carries a KeyValuePair&lt;float, float&gt; of given and golden limits, in seconds or in
        /// moves scaled by the fewest moves.
        /// </summary>
        SET_STAGE_LIMIT_VALUE,
        SET_STAGE_COLOR_COUNT,
        UPDATE_STAGE_SOLVE_COLOR_COUNT,
        MOVE_BLOCK,
        SHOW_HINT_STEP1,
        SHOW_HINT_STEP2,
        DISAPPEAR_HINT_OBJECT,
        /// <summary>
        /// Posted in this order on a clear, with GAME_CLEAR following the block effect by 1.5 s.
        /// </summary>
        GAME_CLEAR_IMMEDIATE,
        GAME_CLEAR_BLOCK_EFFECT,
        GAME_CLEAR,
        GAME_OVER_IMMEDIATE,
        GAME_OVER,
        /// <summary>
        /// Carries the Vector3 where a pooled effect shows for 1 s.
        /// </summary>
        PLAY_END_EFFECT,

        // Editor
        EDIT_CHANGE_STEP,
        EDIT_SET_MAP_SCALE,
        EDIT_SET_RANDOM,
        EDIT_CHECK_CLEAR,
        EDIT_SAVE_BLOCK,
    }
}
