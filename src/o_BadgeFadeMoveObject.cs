/*
 * Shows a badge that slides from its start position by the given offsets over moveTime, while an
 * Animator's isFadeIn flag fades it in and out. Enabling plays it at once; Transform plays it
 * again after coolTime, with the image hidden while it waits.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;

public class O_BadgeFadeMoveObject : MonoBehaviour {
	public float rightMoveAmount;
	public float upMoveAmount;
	public float coolTime;
	public float moveTime;

	Vector3 firstPos;
	Animator animator;
	Image image;

	void Awake()
	{
		firstPos = transform.localPosition;
		animator = GetComponent<Animator>();
		image = GetComponent<Image>();
	}

	public void OnEnable()
	{
		StartCoroutine(TransformCor(true));

	}

	public void Transform()
	{
		StartCoroutine(TransformCor(false));
	}

	public IEnumerator TransformCor(bool isFirst)
	{
		image.enabled = false;
		if(!isFirst)
			yield return new WaitForSeconds(coolTime);
		
		image.enabled = true;
		animator.SetBool("isFadeIn", true);
		transform.localPosition = firstPos;
		this.transform.DOLocalMove(firstPos + new Vector3(rightMoveAmount, upMoveAmount, 0f), moveTime).SetEase(Ease.Linear);
		// The fade-out starts the current animator state's length before the slide ends.
		yield return new WaitForSeconds(moveTime - animator.GetCurrentAnimatorStateInfo(0).length);
		FadeOut();
	}

	public void FadeOut()
	{
		animator.SetBool("isFadeIn", false);
	}
}
