/*
 * A grid tile of the rotation puzzle that stores its type, goal, road shape, lock state, facing
 * and coordinate. Init sets these fields, and SetSpriteRotation derives colorDir from the road
 * shape and facing. colorDir holds four flags for which sides of the tile are currently open.
 * TouchBlock turns an unlocked tile one step and posts MOVE_BLOCK. Through the event manager,
 * RESET_EVENT deactivates the tile and GAME_CLEAR_BLOCK_EFFECT plays the finish animation on aim
 * blocks. Awake finds its renderers by child index, so the prefab's child order must match.
 */
using EventList = NorvelixLibrary.EventList;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class O_Block : MonoBehaviour
{
	//-----------------------------------------
	public Collider2D touchCol;				// 触るときのコライダー
	public SpriteRenderer blockSprite;				// ブロックのスプライト

	public EnumList.BlockType blockType;		// 種類
	public EnumList.AimType aimType;			// ゴール種類
	public EnumList.RoadType roadType;		// 道種類
	public EnumList.LockType lockType;		// ロック種類
	public EnumList.NowDir nowDir;            // 現在方向

	public StructList.Coor coor;				// 自座標
	public StructList.ColorDir colorDir;   // 色方向クラス

	GameObject lockImage;
	GameObject backImage;						// 地味に見たり見せなかったりするやつ
	SpriteRenderer backSprite;
	SpriteRenderer hintSprite;
	SpriteRenderer endSprite;


	// -----------------------------------------

	/// <summary>
	/// イベント受信リスト追加
	/// </summary>
	private void InitEventListener()
	{
		// Listeners are added from Start, which runs once per object, so disabling and re-enabling
		// the tile does not register them again.
		M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.RESET_EVENT, OnEvent);		// リセットイベント受信
		M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.GAME_CLEAR_BLOCK_EFFECT, OnEvent);		// Gameクリアエフェクトイベント受信
	}

	/// <summary>
	/// イベント受信時処理
	/// </summary>
	public void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null)
	{
		// Event types other than these two are ignored.
		switch (eventType)
		{
			case EventList.EVENT_TYPE.RESET_EVENT:
				OnResetEvent();
				break;
			case EventList.EVENT_TYPE.GAME_CLEAR_BLOCK_EFFECT:
				OnGameClearBlockkEffect();
				break;
		}
	}

	public void CheckHint()
	{
		// DOPause halts any tween still running on the hint, so a repeated call restarts the grow
		// from zero instead of fighting it.
		hintSprite.transform.DOPause();
		hintSprite.transform.localScale = Vector3.zero;
		hintSprite.transform.DOScale(0.5f, 0.2f);
	}

	private void PlayEndEffect()
	{
		M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.PLAY_END_EFFECT, this, transform.position);

	}

	public void OnGameClearBlockkEffect()
	{
		// Only aim blocks play the clear effect; all other tiles ignore the event.
		if(blockType == EnumList.BlockType.AIM_BLOCK)
		{
			StartCoroutine(EndEffect());
		}
	}

	public IEnumerator EndEffect()
	{
		// The hint shrinks away while PLAY_END_EFFECT is posted with this tile's world position as
		// its parameter.
		hintSprite.transform.DOPause();
		hintSprite.transform.DOScale(0f, 0.4f);

		PlayEndEffect();
		// After half a second the tile punches and the end sprite appears at full opacity. It
		// grows to 1.2 over 0.7 s while fading out over 1 s.
		yield return new WaitForSeconds(0.5f);
		blockSprite.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 3, 1f);
		endSprite.transform.localScale = Vector3.zero;
		endSprite.DOFade(1f, 0f);
		endSprite.transform.DOScale(1.2f, 0.7f);
		endSprite.DOFade(0f, 1f);

	}

	void OnDisable()
	{
		// These fields go back to fixed values whenever the tile is disabled, for example by
		// RESET_EVENT, until Init sets them again. coor and colorDir keep their last values.
		blockType = EnumList.BlockType.AIM_BLOCK;
		aimType = EnumList.AimType.NO_AIM;
		roadType = EnumList.RoadType.NO_ROAD;
		lockType = EnumList.LockType.UNLOCK;
		nowDir = EnumList.NowDir.UP;
	}

	/// <summary>
	/// リセットイベント時処理
	/// </summary>
	private void OnResetEvent()
	{
		this.gameObject.SetActive(false);			// オブジェクトを非アクティブにする
	}

	// Use this for initialization
	void Start()
	{
		InitEventListener();
	}

	/// <summary>
	///  自分のフィールド初期化
	/// </summary>
	void Awake()
	{
		// Child order is fixed: 0 road sprite, 1 lock image, 2 back sprite, 3 hint, 4 end sprite.
		// Any collider set in the inspector is replaced by this object's own Collider2D.
		blockSprite = this.transform.GetChild(0).GetComponent<SpriteRenderer>();
		backSprite = this.transform.GetChild(2).GetComponent<SpriteRenderer>();
		hintSprite = this.transform.GetChild(3).GetComponent<SpriteRenderer>();
		endSprite = this.transform.GetChild(4).GetComponent<SpriteRenderer>();
		lockImage = this.transform.GetChild(1).gameObject;
		backImage = this.transform.GetChild(2).gameObject;
		touchCol = this.GetComponent<Collider2D>();
	}

	public void InitSpriteSorting(bool isInit)
	{
		// Both sets keep the same stacking (back, road, hint, end). The false set lifts all four
		// above tiles left at the initial orders.
		if(isInit)
		{
			blockSprite.sortingOrder = 0;
			backSprite.sortingOrder = -1;
			hintSprite.sortingOrder = 1;
			endSprite.sortingOrder = 2;
		}
		else
		{
			blockSprite.sortingOrder = 4;
			backSprite.sortingOrder = 3;
			hintSprite.sortingOrder = 5;
			endSprite.sortingOrder = 6;
		}
	}

	/// <summary>
	/// ブロック初期化
	/// </summary>
	public void Init(EnumList.BlockType tmpBlockType, EnumList.AimType tmpAimType, EnumList.RoadType tmpRoadType, EnumList.LockType tmpLockType, EnumList.NowDir tmpNowDir, StructList.Coor tmpCoor)
	{
		// Sorting is reset first, so a tile raised earlier drops back to normal order.
		InitSpriteSorting(true);
		blockType = tmpBlockType;
		if(blockType == EnumList.BlockType.EMPTY_BLOCK)
		{
			backImage.SetActive(false);
		}
		else
		{
			backImage.SetActive(true);
		}
		aimType = tmpAimType;
		roadType = tmpRoadType;
		lockType = tmpLockType;
		nowDir = tmpNowDir;
		coor = tmpCoor;

		// Passing true makes the turn take zero seconds and also computes the initial colorDir.
		SetSpriteRotation(nowDir, true);


	}

	public void InitBackColor(bool isWhite)
	{
		if(isWhite)
			backSprite.color = new Color(0.94f, 0.94f, 0.94f);
		else
			backSprite.color = new Color(0.89f, 0.89f, 0.89f);

		// A locked tile is always dark, whatever isWhite says, so lockType must be set by Init
		// before this is called.
		if(lockType == EnumList.LockType.LOCK)
			backSprite.color = new Color(0.2f, 0.2f, 0.2f);
	}

	void SetSpriteRotation(EnumList.NowDir tmpDir, bool isInit)
	{
		float t = 0f;
		if(isInit)
		{
			t = 0f;
		}
		else
		{
			// Init snaps the turn, while player or scripted turns animate over 0.1 s.
			t = 0.1f;
		}

		switch (tmpDir)
		{
			// With facing UP the flags follow the order up, left, right, down; for example,
			// UP_RIGHT gives (true, false, true, false).
			case EnumList.NowDir.UP:
				// A road type not listed here, such as NO_ROAD, leaves colorDir as it was.
				switch (roadType)
				{
					case EnumList.RoadType.UP_DOWN:
						colorDir = new StructList.ColorDir(true, false, false, true);
						break;
					case EnumList.RoadType.LEFT_RIGHT:
						colorDir = new StructList.ColorDir(false, true, true, false);
						break;
					case EnumList.RoadType.UP_RIGHT:
						colorDir = new StructList.ColorDir(true, false, true, false);
						break;
					case EnumList.RoadType.RIGHT_DOWN:
						colorDir = new StructList.ColorDir(false, false, true, true);
						break;
					case EnumList.RoadType.LEFT_DOWN:
						colorDir = new StructList.ColorDir(false, true, false, true);
						break;
					case EnumList.RoadType.UP_LEFT:
						colorDir = new StructList.ColorDir(true, true, false, false);
						break;
				}
				blockSprite.transform.DORotate(Vector3.zero, t);
				break;
			// Each later facing shifts the open sides one quarter turn on from UP. UP_RIGHT
			// becomes right and down here, left and down for DOWN, and up and left for LEFT.
			case EnumList.NowDir.RIGHT:
				switch (roadType)
				{
					case EnumList.RoadType.UP_DOWN:
						colorDir = new StructList.ColorDir(false, true, true, false);
						break;
					case EnumList.RoadType.LEFT_RIGHT:
						colorDir = new StructList.ColorDir(true, false, false, true);
						break;
					case EnumList.RoadType.UP_RIGHT:
						colorDir = new StructList.ColorDir(false, false, true, true);

						break;
					case EnumList.RoadType.RIGHT_DOWN:
						colorDir = new StructList.ColorDir(false, true, false, true);
						break;
					case EnumList.RoadType.LEFT_DOWN:
						colorDir = new StructList.ColorDir(true, true, false, false);
						break;
					case EnumList.RoadType.UP_LEFT:
						colorDir = new StructList.ColorDir(true, false, true, false);
						break;
				}
				blockSprite.transform.DORotate(new Vector3(0f, 0f, -90f), t);
				break;
			case EnumList.NowDir.DOWN:
				switch (roadType)
				{
					case EnumList.RoadType.UP_DOWN:
						colorDir = new StructList.ColorDir(true, false, false, true);
						break;
					case EnumList.RoadType.LEFT_RIGHT:
						colorDir = new StructList.ColorDir(false, true, true, false);
						break;
					case EnumList.RoadType.UP_RIGHT:
						colorDir = new StructList.ColorDir(false, true, false, true);
						break;
					case EnumList.RoadType.RIGHT_DOWN:
						colorDir = new StructList.ColorDir(true, true, false, false);
						break;
					case EnumList.RoadType.LEFT_DOWN:
						colorDir = new StructList.ColorDir(true, false, true, false);
						break;
					case EnumList.RoadType.UP_LEFT:
						colorDir = new StructList.ColorDir(false, false, true, true);
						break;
				}
				blockSprite.transform.DORotate(new Vector3(0f, 0f, -180f), t);
				break;
			case EnumList.NowDir.LEFT:
				switch (roadType)
				{
					case EnumList.RoadType.UP_DOWN:
						colorDir = new StructList.ColorDir(false, true, true, false);
						break;
					case EnumList.RoadType.LEFT_RIGHT:
						colorDir = new StructList.ColorDir(true, false, false, true);
						break;
					case EnumList.RoadType.UP_RIGHT:
						colorDir = new StructList.ColorDir(true, true, false, false);
						break;
					case EnumList.RoadType.RIGHT_DOWN:
						colorDir = new StructList.ColorDir(true, false, true, false);
						break;
					case EnumList.RoadType.LEFT_DOWN:
						colorDir = new StructList.ColorDir(false, false, true, true);
						break;
					case EnumList.RoadType.UP_LEFT:
						colorDir = new StructList.ColorDir(false, true, false, true);
						break;
				}
				blockSprite.transform.DORotate(new Vector3(0f, 0f, -270f), t);
				break;


		}
		// These checks run after the road mapping and override it: an aim block is open on all
		// four sides and an empty block on none.
		if (blockType == EnumList.BlockType.AIM_BLOCK)
		{
			colorDir = new StructList.ColorDir(true, true, true, true);
		}
		if (blockType == EnumList.BlockType.EMPTY_BLOCK)
		{
			colorDir = new StructList.ColorDir(false, false, false, false);
		}
	}

	/// <summary>
	/// ブロック回転させる
	/// </summary>
	public void RotateBlock(EnumList.NowDir param)
	{
		// Sets the facing directly, with no lock check and no MOVE_BLOCK event, unlike TouchBlock.
		nowDir = param;
		SetSpriteRotation(nowDir, false);
	}


	/// <summary>
	///  指がタッチしたとき反応
	/// </summary>
	public bool TouchBlock()
	{
		// カギがかかっていないなら
		if (lockType == EnumList.LockType.UNLOCK)
		{
			// タッチしたとき角度4段階にして回す
			int rotation = (int)nowDir + 1;
			// Facing cycles through four values, so going past 3 wraps to 0; a tile touched four
			// times returns to its starting facing.
			if (rotation > 3)
			{
				rotation = 0;
			}
			// 角度を代入
			nowDir = (EnumList.NowDir)rotation;

			// 回す
			SetSpriteRotation(nowDir, false);

			// Only unlocked tiles post MOVE_BLOCK and return true. A locked tile returns false and
			// changes nothing.
			M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.MOVE_BLOCK, this);
			return true;
		}

		return false;
	}
}
