/*
 * Moves a badge back and forth along one local axis forever, starting from the position captured
 * in Awake: vertically when isVertical is set, otherwise horizontally. isIncreaseDirFirst sets
 * whether the first leg goes toward positive or negative. Each leg takes moveTime and is followed
 * by moveCoolTime of rest. With isTurnDir set, the scale on that axis is flipped so the badge
 * faces its travel. isFirstUpDir or isFirstRightDir being true pairs positive scale with
 * positive-direction legs. Enabling restarts the loop from the start pose; disabling stops it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class O_BadgePositionMove : MonoBehaviour {

	public bool isFirstRightDir;
	public bool isFirstUpDir;
	public bool isVertical;
	public bool isTurnDir;
	public bool isIncreaseDirFirst;

	public float moveAmount;
	public float moveTime;
	public float moveCoolTime;

	Vector3 firstPos;
	Coroutine cor;

	void Awake()
	{
		firstPos = transform.localPosition;	
	}

	public IEnumerator Move()
	{
		// Position and scale are reset on each start, so a restart begins from the same pose even
		// if the loop was stopped mid-leg.
		transform.localPosition = firstPos;
		transform.localScale = Vector3.one;

		while(true)
		{
			if(isVertical)
			{
				if(isIncreaseDirFirst)
				{
					if(isTurnDir && isFirstUpDir)
					{
						// Mathf.Abs keeps the scale's size and sets only its sign. With isTurnDir
						// off the scale stays at one.
						transform.localScale = new Vector3(transform.localScale.x, Mathf.Abs(transform.localScale.y), 1f);
					}
					else if(isTurnDir && !isFirstUpDir)
					{
						transform.localScale = new Vector3(transform.localScale.x, -Mathf.Abs(transform.localScale.y), 1f);
					}
					// Each leg targets the current position plus or minus moveAmount rather than
					// firstPos. With moveAmount 10 from y 0, the badge goes to 10 and then back to
					// 0. The wait covers the tween plus the rest, so a leg finishes before the
					// next one starts.
					transform.DOLocalMoveY(transform.localPosition.y + moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);

					if(isTurnDir && isFirstUpDir)
					{
						transform.localScale = new Vector3(transform.localScale.x, -Mathf.Abs(transform.localScale.y), 1f);
					}
					else if(isTurnDir && !isFirstUpDir)
					{
						transform.localScale = new Vector3(transform.localScale.x, Mathf.Abs(transform.localScale.y), 1f);
					}
					transform.DOLocalMoveY(transform.localPosition.y - moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);
				}
				else
				{
					// The same legs in reverse order, down then up. Scale signs still follow the
					// direction of travel, not the leg order, matching the branch above.
					if(isTurnDir && isFirstUpDir)
					{
						transform.localScale = new Vector3(transform.localScale.x, -Mathf.Abs(transform.localScale.y), 1f);
					}
					else if(isTurnDir && !isFirstUpDir)
					{
						transform.localScale = new Vector3(transform.localScale.x, Mathf.Abs(transform.localScale.y), 1f);
					}
					transform.DOLocalMoveY(transform.localPosition.y - moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);

					if(isTurnDir && isFirstUpDir)
					{
						transform.localScale = new Vector3(transform.localScale.x, Mathf.Abs(transform.localScale.y), 1f);
					}
					else if(isTurnDir && !isFirstUpDir)
					{
						transform.localScale = new Vector3(transform.localScale.x, -Mathf.Abs(transform.localScale.y), 1f);
					}
					transform.DOLocalMoveY(transform.localPosition.y + moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);
				}
			}
			else
			{
				// Horizontal counterpart that moves x and flips the x scale, with isFirstRightDir
				// playing the role of isFirstUpDir.
				if(isIncreaseDirFirst)
				{
					if(isTurnDir && isFirstRightDir)
					{
						transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					else if(isTurnDir && !isFirstRightDir)
					{
						transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					transform.DOLocalMoveX(transform.localPosition.x + moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);

					if(isTurnDir && isFirstRightDir)
					{
						transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					else if(isTurnDir && !isFirstRightDir)
					{
						transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					transform.DOLocalMoveX(transform.localPosition.x - moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);
					
				}
				else
				{
					if(isTurnDir && isFirstRightDir)
					{
						transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					else if(isTurnDir && !isFirstRightDir)
					{
						transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					transform.DOLocalMoveX(transform.localPosition.x - moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);

					if(isTurnDir && isFirstRightDir)
					{
						transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					else if(isTurnDir && !isFirstRightDir)
					{
						transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, 1f);
					}
					transform.DOLocalMoveX(transform.localPosition.x + moveAmount, moveTime).SetEase(Ease.InOutCubic);
					yield return new WaitForSeconds(moveCoolTime + moveTime);

				}
			}
		}
	}

	/// <summary>
	/// Any earlier run is stopped first, so only one loop is alive per component.
	/// </summary>
	void OnEnable()
	{
		if(cor != null)
			StopCoroutine(cor);
		cor = StartCoroutine(Move());
	}

	/// <summary>
	/// Only the loop stops; a DOTween move already started is separate and keeps running.
	/// </summary>
	void OnDisable()
	{
		if(cor != null)
			StopCoroutine(cor);
	}
}
