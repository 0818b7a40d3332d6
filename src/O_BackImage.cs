/*
 * Shows the sprite for the current pack; the pack index counts from 1, so pack 1 uses element 0.
 */
using UnityEngine;

public class O_BackImage : MonoBehaviour {

	public Sprite[] backImageList;
	public SpriteRenderer thisSpriteRenderer;

	// Use this for initialization
	void Start () {
		thisSpriteRenderer.sprite = backImageList[M_GameManager.Instance.nowPackIndex - 1];
	}
}
