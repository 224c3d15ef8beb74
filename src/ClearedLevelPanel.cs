/*
 * Types one of two cleared-level messages, then drops a stamp image with a particle burst. Show
 * calls Hide first, so each showing starts from cleared text, a hidden stamp and stopped
 * particles.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClearedLevelPanel : MonoBehaviour 
{
	[SerializeField]
	private string _clearedSingleLevelText;

	[SerializeField]
	private string _clearedMultipleLevelsText;

	[SerializeField]
	private UITextTypeWriter _typeWriter;

	[SerializeField]
	private Image _stampImage;

	[SerializeField]
	private ParticleSystem _stampParticles;

	private Coroutine _animateStampCoroutine;
	private bool _isVisible;


	private void Awake()
	{
		Hide();
	}

	public void Hide()
	{
		_isVisible = false;
		_stampParticles.Stop();
		_typeWriter.Clear();
		_stampImage.gameObject.SetActive(false);

		if(_animateStampCoroutine != null)
		{
			StopCoroutine(_animateStampCoroutine);
		}
	}

	public void Show(bool pMultipleLevels)
	{
		Hide();

		_isVisible = true;
		_stampImage.gameObject.SetActive(false);
		if(pMultipleLevels)
		{
			_typeWriter.TypeText(_clearedMultipleLevelsText, HandleTypeTextComplete);
		}
		else
		{
			_typeWriter.TypeText(_clearedSingleLevelText, HandleTypeTextComplete);
		}
	}

	private void HandleTypeTextComplete()
	{
		// A typing callback that arrives after Hide finds _isVisible false and skips the stamp.
		if(_isVisible)
		{
			_animateStampCoroutine = StartCoroutine(AnimateStamp());
		}
	}

	private IEnumerator AnimateStamp()
	{
		yield return new WaitForSeconds(0.15f);

		_stampImage.gameObject.SetActive(true);
		// The stamp shrinks from 2.3 times to normal size over 0.19 s with an overshooting ease,
		// and the particles start 0.1 s in, before the shrink ends.
		_stampImage.transform.localScale = Vector3.one * 2.3f;
		LeanTween.scale(_stampImage.gameObject, Vector3.one, 0.19f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.1f);

		_stampParticles.Play();
	}
}
