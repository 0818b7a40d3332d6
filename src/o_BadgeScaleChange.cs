/*
 * Pulses the object's scale forever from scale one. Each punch lasts scaleTime with one vibration
 * and is followed by scaleCoolTime of rest; enabling restarts the pulse and disabling stops it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class O_BadgeScaleChange : MonoBehaviour {
	Coroutine cor;

	public float scaleTime;
	public float scaleCoolTime;
	public float scaleAmount;

	public IEnumerator Scale()
	{
		transform.localScale = Vector3.one;
		while(true)
		{
			transform.DOPunchScale(new Vector3(transform.localScale.x * scaleAmount, transform.localScale.y * scaleAmount, 1f), scaleTime, 1, 1f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(scaleTime + scaleCoolTime);
		}
	}

	void OnEnable()
	{
		if(cor != null)
			StopCoroutine(cor);
		cor = StartCoroutine(Scale());
	}

	void OnDisable()
	{
		if(cor != null)
			StopCoroutine(cor);
	}
}
