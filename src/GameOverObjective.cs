/*
 * Shows one objective on the game-over screen: sets the block's icon and an "x" amount label, then
 * pops both up from zero scale, with the label starting halfway through the icon's _scaleTime. A
 * missing icon is logged, not stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverObjective : MonoBehaviour 
{

	[SerializeField]
	private Image _icon;

	[SerializeField]
	private Text _amountText;

	[SerializeField]
	private float _scaleTime = 0.2f;

	public void ShowObjective(Block pBlock, int pAmount)
	{
		_icon.transform.localScale = Vector3.zero;
		_amountText.transform.localScale = Vector3.zero;

		if(pBlock.Icon == null){Debug.LogError("Missing icon from " + pBlock.name); }
		_icon.sprite = pBlock.Icon;

		_amountText.text = "x" + pAmount;

		LeanTween.scale(_icon.gameObject, Vector3.one, _scaleTime).setEase(LeanTweenType.easeOutBack);
		LeanTween.scale(_amountText.gameObject, Vector3.one, _scaleTime).setEase(LeanTweenType.easeOutBack).setDelay(_scaleTime * .5f);
	}

}
