/*
 * Keeps three persisted integers in PlayerPrefsElite: a coin bank, a gold level and a separate
 * goldbar coin counter. Each is updated by reading the stored value, changing it and writing it
 * back.
 */
using UnityEngine;

public class GoldData
{
    const string KEY_COINS = "coins";
    const string KEY_GOLD_LEVEL = "loot_level";
    const string KEY_GOLDBAR_COINS = "goldbar_coins";

	public GoldData()
	{
	}
    public void AddCoinsToBank(int pCoins)
    {
        int currentCoins = PlayerPrefsElite.GetInt(KEY_COINS);
        int newCoinsAmount = currentCoins + pCoins;
        PlayerPrefsElite.SetInt(KEY_COINS, newCoinsAmount);
    }
    public int GetBankCoins()
    {
        return PlayerPrefsElite.GetInt(KEY_COINS);
    }

	internal int GetGoldLevel()
	{
        // Never below 1: a stored 0 or missing value reads as 1, and a stored 3 reads as 3.
        return Mathf.Max(1, PlayerPrefsElite.GetInt(KEY_GOLD_LEVEL));
	}

	internal void SetGoldLevel(int pNewLevel)
	{
		PlayerPrefsElite.SetInt(KEY_GOLD_LEVEL, pNewLevel);
	}

	internal void ClearGoldbar()
    {
		PlayerPrefsElite.SetInt(KEY_GOLDBAR_COINS, 0);
	}

	internal int GetGoldbarCoins()
	{
		return PlayerPrefsElite.GetInt(KEY_GOLDBAR_COINS);
	}

	internal void AddCoinsToGoldbar(int pCoins)
	{
		// The goldbar accumulates separately from the bank until ClearGoldbar sets it back to 0.
		PlayerPrefsElite.SetInt(KEY_GOLDBAR_COINS, GetGoldbarCoins()+pCoins);
	}

	internal void WithdrawFromBank(int pCoins)
	{
		int totalCoins = GetBankCoins();
		// The new balance is written as computed. For example, a bank of 50 with 20 withdrawn
		// stores 30.
		int newAmount = totalCoins - pCoins;
		PlayerPrefsElite.SetInt(KEY_COINS, newAmount);
	}
}
