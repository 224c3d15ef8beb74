/*
 * After half a second, shows the premium popup with the type chosen in the inspector, which is
 * Levels by default.
 */
using UnityEngine;
using System.Collections;

public class PremiumInitializer : MonoBehaviour
{
	[Header("Assets")]
	[SerializeField] private PremiumPopUpUI					_premiumPopUpUI;
	[SerializeField] private PremiumPopUpUI.PremiumType		premiumType = PremiumPopUpUI.PremiumType.Levels;

	IEnumerator Start ()
	{
		yield return new WaitForSeconds (.5f);
		_premiumPopUpUI.Show (premiumType);
	}
}
