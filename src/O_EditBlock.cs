/*
 * Models one cell of a level-editor grid: its block kind, aim and road type, facing and lock
 * state, and keeps its sprite and child markers in step with them. Awake caches the child objects
 * by index, OnEnable resets the cell to an unaimed aim block facing UP, and Start subscribes to
 * the editor's step-change and randomise events. Nearly every state change ends in
 * SetSpriteRotation, which rebuilds colorDir from facing and road type and turns the sprite. The
 * Touch methods change facing, lock or road type by one step per call, and OnEditChangeStep
 * restyles the cell for each editor step.
 */
using UnityEngine;
using DG.Tweening;
using EnumList;
using StructList;
using NorvelixLibrary.EventList;
using System;

public class O_EditBlock : MonoBehaviour {
	public Collider2D touchCol;
	public SpriteRenderer blockSprite;

	public LockType lockType;
	public BlockType blockType;
	public AimType aimType;
	public RoadType roadType;
	public NowDir nowDir;

	public Coor coor;
	/// <summary>
	/// Four flags rebuilt by SetSpriteRotation from facing and road type; forced to all true for
	/// aim blocks and all false for empty blocks.
	/// </summary>
	public ColorDir colorDir;

    public ComingDir editComeDir;
    public ComingDir editGoDir;

    GameObject emptyText;
    GameObject lockImage;
	GameObject backImage;

	/// <summary>
	/// Cleared on every enable; when set, editor step 02 draws the sprite at half alpha.
	/// </summary>
	public bool isRoute;

	/// <summary>
	/// Unlike writing the fields directly, these setters also rebuild colorDir and snap the sprite
	/// to the current facing.
	/// </summary>
	public BlockType BlockType {
		set {
			blockType = value;
			SetSpriteRotation(nowDir, true);
		}
	}
	public AimType AimType {
		set {
			aimType = value;
			SetSpriteRotation(nowDir, true);
		}
	}
	public RoadType RoadType {
		set {
			roadType = value;
			SetSpriteRotation(nowDir, true);
		}
	}


	void Start () {
		InitEventListener ();
	}

	void Awake () {
		// Depends on child order: 0 is the sprite, 1 the empty marker, 2 the lock icon and 3 the
		// background.
		backImage = transform.GetChild (3).gameObject;
		emptyText = transform.GetChild (1).gameObject;
		lockImage = transform.GetChild (2).gameObject;
		blockSprite = transform.GetChild (0).GetComponent<SpriteRenderer> ();
		touchCol = GetComponent<Collider2D> ();
	}

	/// <summary>
	/// Runs after Awake, so the cached children exist, and resets the cell each time the object is
	/// enabled.
	/// </summary>
	void OnEnable() {
		isRoute = false;
		blockType = BlockType.AIM_BLOCK;
		aimType = AimType.NO_AIM;
        roadType = RoadType.NO_ROAD;
        nowDir = NowDir.UP;
		lockType = LockType.UNLOCK;
		SetSpriteRotation (nowDir, true);
        emptyText.SetActive(false);
        lockImage.SetActive(false);
    }

	void InitEventListener () {
		// Called from Start, which Unity runs once per object, so the listeners are added once
		// even if the object is enabled again.
		M_EventManager.Instance.AddListener (EVENT_TYPE.EDIT_CHANGE_STEP, OnEvent);
		M_EventManager.Instance.AddListener (EVENT_TYPE.EDIT_SET_RANDOM, OnEvent);
	}

	public void OnEvent (EVENT_TYPE eventType, Component sender, object param = null) {
		switch (eventType) {
		case EVENT_TYPE.EDIT_CHANGE_STEP:
			// The param must be a boxed EditStep; a null param makes this unboxing throw.
			OnEditChangeStep ((EditStep)param);
			break;
		case EVENT_TYPE.EDIT_SET_RANDOM:
			OnEditSetRandom ();
			break;
		}
	}

	void OnEditSetRandom() {
		if (this.blockType == BlockType.ROAD_BLOCK && this.lockType == LockType.UNLOCK) {
			// The int overload of Random.Range excludes its upper bound, so this picks facings 0
			// to 3. The rotation then animates over 0.1 seconds.
			nowDir = (NowDir)UnityEngine.Random.Range (0, 4);
			SetSpriteRotation (nowDir, false);
		}
	}

	/// <summary>
	/// Each step first restores full alpha and the background, clearing styling left over from the
	/// previous step before applying its own.
	/// </summary>
	public void OnEditChangeStep (EditStep tmpStep) {
		switch (tmpStep) {
		case EditStep.EDIT_STEP01:
			blockSprite.DOFade (1, 0);
			backImage.SetActive (true);
			if (blockType == BlockType.EMPTY_BLOCK) {
				blockSprite.DOFade (1, 0);
				emptyText.SetActive (false);
			}
			break;
		case EditStep.EDIT_STEP02:
			blockSprite.DOFade (1, 0);
			backImage.SetActive (true);
			// This conversion is permanent: an aim block without an aim leaves step 02 as an empty
			// block and stays empty in later steps.
			if (blockType == BlockType.AIM_BLOCK && aimType == AimType.NO_AIM) {
				blockType = BlockType.EMPTY_BLOCK;
				SetSpriteRotation (nowDir, true);
			} 
			if (blockType == BlockType.EMPTY_BLOCK) {
				emptyText.SetActive (true);
			} 
			if (isRoute) {
				blockSprite.DOFade (0.5f, 0);
			}
			break;
		case EditStep.EDIT_STEP03:
			blockSprite.DOFade (1, 0);
			backImage.SetActive (true);
			if (blockType == BlockType.EMPTY_BLOCK) {
				blockSprite.DOFade (0, 0);
				emptyText.SetActive (false);
			} 
			// Other non-road blocks are drawn dimmed in this step (empty ones stay hidden), and
			// only road blocks show the lock icon.
			else if (blockType != BlockType.ROAD_BLOCK) {
				blockSprite.DOFade (0.5f, 0);
			} else if (lockType == LockType.LOCK) {
				lockImage.SetActive (true);
			} else {
				lockImage.SetActive (false);
			}
			break;
		case EditStep.EDIT_STEP04:
			blockSprite.DOFade (1, 0);
			backImage.SetActive (true);
			if (blockType == BlockType.EMPTY_BLOCK) {
				backImage.SetActive (false);
				blockSprite.DOFade (0, 0);
				emptyText.SetActive (false);
			}
			break;
		}

		// Rebuilds colorDir after any block type change above and snaps the sprite to the current
		// facing.
		SetSpriteRotation (nowDir, true);
	}

	/// <summary>
	/// Neither this nor InitAimType refreshes colorDir or rotation, so a later refresh call is
	/// needed for them to take effect.
	/// </summary>
	public void InitBlockType (BlockType tmpBlockType) {
		blockType = tmpBlockType;
	}

    public void InitAimType(AimType tmpAimType)
    {
        aimType = tmpAimType;
    }
	public void InitRoadType(RoadType tmpRoadType)
	{
		roadType = tmpRoadType;
		SetSpriteRotation (nowDir, true);
	}

	/// <summary>
	/// Leaves lockType and isRoute as they are; only the fields passed in are replaced before the
	/// refresh.
	/// </summary>
	public void Init (BlockType tmpBlockType, AimType tmpAimType, RoadType tmpRoadType, NowDir tmpNowDir, Coor tmpCoor)
    {
        blockType = tmpBlockType;
        aimType = tmpAimType;
        roadType = tmpRoadType;
        nowDir = tmpNowDir;
        coor = tmpCoor;

        SetSpriteRotation(nowDir, true);
    }

    /// <summary>
    /// isInit snaps the rotation instantly, while false animates it over 0.1 seconds. If roadType
    /// matches no case (NO_ROAD), colorDir keeps its previous value unless the block-type override
    /// below replaces it.
    /// </summary>
    void SetSpriteRotation (NowDir tmpDir, bool isInit)
    {
        float rotTime = 0;

        if (isInit)
        {
            rotTime = 0.0f;
        }
        else
        {
            rotTime = 0.1f;
        }

        switch (tmpDir)
        {
            // Each quarter turn shifts a road's flags to those of the next shape. For example,
            // UP_RIGHT gives (true, false, true, false) at UP, but at RIGHT it gives (false,
            // false, true, true), which are the flags RIGHT_DOWN has at UP.
            case NowDir.UP:
                switch (roadType)
                {
                    case RoadType.UP_DOWN:
                        colorDir = new ColorDir (true, false, false, true);
                        break;
                    case RoadType.LEFT_RIGHT:
                        colorDir = new ColorDir(false, true, true, false);
                        break;
                    case RoadType.UP_RIGHT:
                        colorDir = new ColorDir(true, false, true, false);
                        break;
                    case RoadType.RIGHT_DOWN:
                        colorDir = new ColorDir(false, false, true, true);
                        break;
                    case RoadType.LEFT_DOWN:
                        colorDir = new ColorDir(false, true, false, true);
                        break;
                    case RoadType.UP_LEFT:
                        colorDir = new ColorDir(true, true, false, false);
                        break;
                }
                blockSprite.transform.DORotate(new Vector3(0.0f, 0.0f, 0.0f), rotTime);
                break;

            case NowDir.RIGHT:
                switch (roadType)
                {
                    case RoadType.UP_DOWN:
                        colorDir = new ColorDir(false, true, true, false);
                        break;
                    case RoadType.LEFT_RIGHT:
                        colorDir = new ColorDir(true, false, false, true);
                        break;
                    case RoadType.UP_RIGHT:
                        colorDir = new ColorDir(false, false, true, true);
                        break;
                    case RoadType.RIGHT_DOWN:
                        colorDir = new ColorDir(false, true, false, true);
                        break;
                    case RoadType.LEFT_DOWN:
                        colorDir = new ColorDir(true, true, false, false);
                        break;
                    case RoadType.UP_LEFT:
                        colorDir = new ColorDir(true, false, true, false);
                        break;
                }
                blockSprite.transform.DORotate(new Vector3(0.0f, 0.0f, -90.0f), rotTime);
                break;

            case NowDir.DOWN:
                switch (roadType)
                {
                    case RoadType.UP_DOWN:
                        colorDir = new ColorDir(true, false, false, true);
                        break;
                    case RoadType.LEFT_RIGHT:
                        colorDir = new ColorDir(false, true, true, false);
                        break;
                    case RoadType.UP_RIGHT:
                        colorDir = new ColorDir(false, true, false, true);
                        break;
                    case RoadType.RIGHT_DOWN:
                        colorDir = new ColorDir(true, true, false, false);
                        break;
                    case RoadType.LEFT_DOWN:
                        colorDir = new ColorDir(true, false, true, false);
                        break;
                    case RoadType.UP_LEFT:
                        colorDir = new ColorDir(false, false, true, true);
                        break;
                }
                blockSprite.transform.DORotate(new Vector3(0.0f, 0.0f, -180.0f), rotTime);
                break;

            case NowDir.LEFT:
                switch (roadType)
                {
                    case RoadType.UP_DOWN:
                        colorDir = new ColorDir(false, true, true, false);
                        break;
                    case RoadType.LEFT_RIGHT:
                        colorDir = new ColorDir(true, false, false, true);
                        break;
                    case RoadType.UP_RIGHT:
                        colorDir = new ColorDir(true, true, false, false);
                        break;
                    case RoadType.RIGHT_DOWN:
                        colorDir = new ColorDir(true, false, true, false);
                        break;
                    case RoadType.LEFT_DOWN:
                        colorDir = new ColorDir(false, false, true, true);
                        break;
                    case RoadType.UP_LEFT:
                        colorDir = new ColorDir(false, true, false, true);
                        break;
                }
                blockSprite.transform.DORotate(new Vector3(0.0f, 0.0f, -270.0f), rotTime);
                break;

        }

        // Applied after the facing table, so aim and empty blocks ignore road type and facing
        // here, although their sprite is still rotated.
        if(blockType == BlockType.AIM_BLOCK)
        {
            colorDir = new ColorDir(true, true, true, true);
        }
        if (blockType == BlockType.EMPTY_BLOCK)
        {
            colorDir = new ColorDir(false, false, false, false);
        }
    }

    /// <summary>
    /// Always resets facing to UP with an animated turn, then flips the lock state and its icon, so
    /// locking or unlocking loses any rotation.
    /// </summary>
    public void TouchBlockLock()
    {
        nowDir = NowDir.UP;
        SetSpriteRotation(nowDir, false);

        if (lockType == LockType.LOCK)
        {
            lockType = LockType.UNLOCK;
            lockImage.SetActive(false);
        }
        else
        {
            lockType = LockType.LOCK;
            lockImage.SetActive(true);
        }
    }

    public void TouchBlock()
    {
        // Steps to the next NowDir value; past LEFT it wraps to 0. For example, if LEFT is 3, then
        // 3 + 1 = 4 exceeds it, so rot becomes 0.
        int rot = (int) nowDir + 1;
        if (rot > (int) NowDir.LEFT) { rot = 0; }
        nowDir = (NowDir) rot;

        SetSpriteRotation(nowDir, false);
    }

	/// <summary>
	/// Cycles an empty block through each road type in enum order and back to empty. Aim blocks are
	/// left unchanged.
	/// </summary>
	public void TouchBlockStep02()
	{
		if (blockType == BlockType.EMPTY_BLOCK) {
			emptyText.SetActive (false);
			blockType = BlockType.ROAD_BLOCK;
			// Starts the road cycle at UP_DOWN, whatever its position in the enum.
			roadType = RoadType.UP_DOWN;
			SetSpriteRotation (nowDir, true);
		} else if (blockType == BlockType.ROAD_BLOCK) {
			Array roadTypes = Enum.GetValues (typeof(RoadType));
			// Compares against the last value Enum.GetValues returns, which is the highest-valued
			// member, so reaching it ends the cycle and returns the block to empty with NO_ROAD.
			if (roadType == (RoadType) roadTypes.GetValue (roadTypes.Length - 1)) {
				emptyText.SetActive (true);
				blockType = BlockType.EMPTY_BLOCK;
				roadType = RoadType.NO_ROAD;
				SetSpriteRotation (nowDir, true);
			} else {
				emptyText.SetActive (false);
				// Advances by underlying value, e.g. from value 2 to 3, so the cycle order follows
				// the enum's numbering.
				roadType = (RoadType)((int)roadType + 1);
				SetSpriteRotation (nowDir, true);
			}
		}
	}
}
