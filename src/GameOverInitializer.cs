/*
 * Test scene driver: after half a second it shows the game over UI with the inspector's level,
 * goldbar and bank values, always passing 0 as the first argument, then shows its premium button.
 */
using UnityEngine;
using System.Collections;

public class GameOverInitializer : MonoBehaviour
{
	[Header("Assets")]
	[SerializeField] private AllCustomizationItems			_allItems;
	[SerializeField] private GameOverUI						_gameoverUI;
	public bool LootAvailable;
	public bool HasStartedBoss;
	public int LevelsCompleted = 3;
	public int CurrentLevel = 1;

	public int CurrentGoldbarAmount = 10;
	public int CurrentGoldbarLootLevel = 10;
	public int MoneyInBank = 999;

	IEnumerator Start ()
	{
		yield return new WaitForSeconds (.5f);
		_gameoverUI.Show (0, CurrentLevel, CurrentGoldbarAmount, CurrentGoldbarLootLevel, MoneyInBank, LootAvailable, HasStartedBoss);
		_gameoverUI.ShowPremiumButton ();
	}
}
