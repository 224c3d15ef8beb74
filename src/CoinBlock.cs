/*
 * Pops the coin in from zero scale over 0.2 s after a random delay of up to 0.3 s.
 */
using UnityEngine;

public class CoinBlock : Block
{
	internal override void Setup (int pCurrentLevel) {

		this.transform.localScale = Vector3.zero;
		LeanTween.scale (gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeOutBack).setDelay (Random.Range(0,0.3f));
		base.Setup (pCurrentLevel);
	}
}
