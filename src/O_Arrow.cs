/*
 * Bobs the object vertically forever, moving amount world units up, or down if isFirstUp is false,
 * over time seconds, then back.
 */
using UnityEngine;
using DG.Tweening;

public class O_Arrow : MonoBehaviour
{

	public float amount;
	public bool isFirstUp;
	public float time;

	void Start()
	{
		if (isFirstUp)
		{
			this.transform.DOMoveY(this.transform.position.y + amount, time).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			this.transform.DOMoveY(this.transform.position.y - amount, time).SetLoops(-1, LoopType.Yoyo);
		}
	}
}
