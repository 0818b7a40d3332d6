/*
 * Dresses every child Image at random with a sprite from the current pack's array, then adds
 * pack-specific rotation or tint. Each image's O_InGameBackgroundEffect gets a random alpha and a
 * second random value through SetAlpha. All of this runs once in Start, so M_GameManager's pack
 * index must already be set. A pack index outside 1 to 7 leaves the images untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class O_BackGroundEffectManager : MonoBehaviour
{
	public Sprite[] pack1Sprite;
	public Sprite[] pack2Sprite;
	public Sprite[] pack3Sprite;
	public Sprite[] pack4Sprite;
	public Sprite[] pack5Sprite;
	public Sprite[] pack6Sprite;
	public Sprite[] pack7Sprite;

	Image[] imageList;

	void Start()
	{
		// Passing true also collects Images on inactive children, and the object's own Image if it
		// has one. Each of them needs an O_InGameBackgroundEffect, or the SetAlpha calls below hit
		// a null component.
		imageList = this.transform.GetComponentsInChildren<Image>(true);

		switch (M_GameManager.Instance.nowPackIndex)
		{
			case 1:
				foreach (Image image in imageList)
				{
					// The int form of Random.Range excludes the upper bound, so index covers every
					// element; an empty array makes the lookup throw.
					int index = Random.Range(0, pack1Sprite.Length);
					image.sprite = pack1Sprite[index];
					// Only the sprite at element 1 gets a tilt between -45 and 45 degrees, applied
					// by a zero-duration tween so no turn is seen.
					if (index == 1)
						image.transform.DORotate(new Vector3(0f, 0f, Random.Range(-45f, 45f)), 0f);
					image.GetComponent<O_InGameBackgroundEffect>().SetAlpha(Random.Range(0.3f, 0.6f), Random.Range(1.1f, 1.2f));
					// SetNativeSize sizes the image to the sprite just assigned, so it has to come
					// after the assignment.
					image.SetNativeSize();
				}
				break;
			case 2:
				foreach (Image image in imageList)
				{
					image.sprite = pack2Sprite[Random.Range(0, pack2Sprite.Length)];
					image.GetComponent<O_InGameBackgroundEffect>().SetAlpha(Random.Range(0.7f, 0.9f), Random.Range(0.5f, 1f));
					image.SetNativeSize();
				}
				break;
			case 3:
				foreach (Image image in imageList)
				{
					int index = Random.Range(0, pack3Sprite.Length);
					image.sprite = pack3Sprite[index];
					// Element 1 of pack 3 gets one of two tints at even odds, since
					// Random.Range(0, 2) yields only 0 or 1.
					if (index == 1)
					{
						if (Random.Range(0, 2) == 0)
							image.color = new Color(0.08f, 0.8f, 0.72f);
						else
							image.color = new Color(0.08f, 0.8f, 0.42f);
					}
					image.GetComponent<O_InGameBackgroundEffect>().SetAlpha(Random.Range(0.3f, 0.6f), Random.Range(0.8f, 1.1f));
					image.SetNativeSize();
				}
				break;
			case 4:
				foreach (Image image in imageList)
				{
					image.sprite = pack4Sprite[Random.Range(0, pack4Sprite.Length)];
					image.GetComponent<O_InGameBackgroundEffect>().SetAlpha(Random.Range(0.7f, 1f), Random.Range(0.8f, 1f));
					image.SetNativeSize();
				}
				break;
			case 5:
				foreach (Image image in imageList)
				{
					int index = Random.Range(0, pack5Sprite.Length);
					image.sprite = pack5Sprite[index];
					// Only element 0 of pack 5 is turned by 0 to 180 degrees and tinted.
					// Random.Range(0, 4) yields 0 to 3, and 3 falls to the default colour.
					if (index == 0)
					{
						image.transform.DORotate(new Vector3(0f, 0f, Random.Range(0f, 180f)), 0f);
						switch (Random.Range(0, 4))
						{
							case 0:
								image.color = new Color(0.92f, 0.17f, 0.46f);
								break;
							case 1:
								image.color = new Color(0.99f, 0.68f, 0.11f);
								break;
							case 2:
								image.color = new Color(0.33f, 0.9f, 1f);
								break;
							default:
								image.color = new Color(0.49f, 0.28f, 0.87f);
								break;
						}
					}
					image.GetComponent<O_InGameBackgroundEffect>().SetAlpha(Random.Range(0.9f, 1f), Random.Range(0.5f, 0.7f));
					image.SetNativeSize();
				}
				break;
			case 6:
				foreach (Image image in imageList)
				{
					image.sprite = pack6Sprite[Random.Range(0, pack6Sprite.Length)];
					image.GetComponent<O_InGameBackgroundEffect>().SetAlpha(Random.Range(0.9f, 1.1f), Random.Range(0.8f, 1.1f));
					// Pack 6 gives every image the same fixed tint rather than a tint tied to the
					// chosen sprite.
					image.color = new Color(0.8f, 0.5f, 0.4f);
					image.SetNativeSize();
				}
				break;
			case 7:
				foreach (Image image in imageList)
				{
					image.sprite = pack7Sprite[Random.Range(0, pack7Sprite.Length)];
					// Pack 7 passes a much larger second SetAlpha value, 4 to 6, than any other
					// pack.
					image.GetComponent<O_InGameBackgroundEffect>().SetAlpha(Random.Range(0.95f, 1f), Random.Range(4f, 6f));
					image.SetNativeSize();
				}
				break;
		}
	}
}
