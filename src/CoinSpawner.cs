/*
 * Turns a block's coin value into animated coins that fly from the block to the player. On the
 * first collision of a coin-bearing block during Gameplay, the value is split into 10-, 5- and
 * 1-coins. Each coin is taken from its own pool, created in Init, and sent toward the player. On
 * arrival a coin plays a sound, raises OnCoinReachedPlayer and goes back to its pool. Loop state
 * changes pause or resume the coins in flight, or return all of them when leaving the loop or on
 * game over.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System;

public class CoinSpawner : MonoBehaviour
{
	[SerializeField] private AnimatedCoin _coin1Prefab;
	[SerializeField] private AnimatedCoin _coin5Prefab;
	[SerializeField] private AnimatedCoin _coin10Prefab;

	public Action OnCoinReachedPlayer;

	private GameEngineCollision _engineCollision;
	private SelletecMain _selletecMain;
	private SimpleObjectPool _pool1;
	private SimpleObjectPool _pool5;
	private SimpleObjectPool _pool10;
	private GameLoopManager _loopMan;
	/// <summary>
	/// Coins in flight; an entry leaves when its coin arrives or when all coins are recalled.
	/// </summary>
	private List<AnimatedCoin> _activeCoins;

	public void Init(GameLoopManager pLoopMan, SelletecMain pSelletecMain, GameData pData)
	{
		_loopMan = pLoopMan;
		_loopMan.OnChangedState += HandleChangedState;
		_loopMan.Engine.OnCollision += HandleCollision;
		_selletecMain = pSelletecMain;

		_activeCoins = new List<AnimatedCoin>();

		CreatePools();
	}

	private void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
	{
		switch (pNewState)
		{
			case GameLoopState.NotGameLoop:
				foreach (AnimatedCoin coin in _activeCoins)
				{
					ReturnCoin(coin);
				}
				// Cleared after the loop, since removing from a List while enumerating it throws.
				_activeCoins.Clear();

				break;
			case GameLoopState.Intro:

				break;
			case GameLoopState.Gameplay:
				foreach (AnimatedCoin coin in _activeCoins)
				{
					coin.Resume();
				}

				break;
			case GameLoopState.Paused:
				foreach (AnimatedCoin coin in _activeCoins)
				{
					coin.Pause();
				}
				break;
			case GameLoopState.GameOver:
				foreach (AnimatedCoin coin in _activeCoins)
				{
					ReturnCoin(coin);
				}
				_activeCoins.Clear();
				break;
		}
	}

	private void HandleCollision(Block pCollidingBlock, CollisionType pColType)
	{
		if (_loopMan.CurrentState != GameLoopState.Gameplay)
		{
			return;
		}
		if (!pCollidingBlock.HasCoins)
		{
			return;
		}
		// Block.HandleCollisionType has already counted this hit, so only the block's first hit
		// spawns coins.
		if (!pCollidingBlock.IsFirstCollision)
		{
			return;
		}

		int coins = pCollidingBlock.Coins;

		// Greedy split from the largest coin: 27 gives 2 tens, leaving 7, then 1 five, leaving 2,
		// then 2 ones.
		int tens = GetCoins(10, coins);
		coins -= 10 * tens;

		int fives = GetCoins(5, coins);
		coins -= 5 * fives;

		int ones = GetCoins(1, coins);

		SpawnCoins(ones, _pool1, pCollidingBlock);
		SpawnCoins(fives, _pool5, pCollidingBlock);
		SpawnCoins(tens, _pool10, pCollidingBlock);
	}

	private void SpawnCoins(int pAmount, SimpleObjectPool pPool, Block pBlock)
	{
		for (int i = 0; i < pAmount; i++)
		{
			GameObject coinObj = pPool.GetObject();
			AnimatedCoin coin = coinObj.GetComponent<AnimatedCoin>();
			coin.Init(pBlock.transform, _selletecMain.transform);
			coin.OnReachedTarget += HandleReachedTarget;

			_activeCoins.Add(coin);
		}
	}

	/// <summary>
	/// Integer division, rounding toward zero; a coin value of 0 throws DivideByZeroException.
	/// </summary>
	public static int GetCoins(int pCoinValue, int pCoins)
	{
		return pCoins / pCoinValue;
	}

	private void HandleReachedTarget(AnimatedCoin pCoin)
	{
		// The sound group name comes from the coin's value, such as coin5.
		string soundEffectName = "coin" + pCoin.Value.ToString();
		MasterAudio.PlaySound(soundEffectName);
		if (OnCoinReachedPlayer != null)
		{
			OnCoinReachedPlayer();
		}

		_activeCoins.Remove(pCoin);
		ReturnCoin(pCoin);
	}

	private void ReturnCoin(AnimatedCoin pCoin)
	{
		pCoin.OnReachedTarget -= HandleReachedTarget;

		// The pool is chosen by Value; a coin with any other value is unsubscribed but returned to
		// no pool.
		switch (pCoin.Value)
		{
			case 1:
				_pool1.ReturnObject(pCoin.gameObject);
				break;
			case 5:
				_pool5.ReturnObject(pCoin.gameObject);
				break;
			case 10:
				_pool10.ReturnObject(pCoin.gameObject);
				break;
		}
	}

	private void CreatePools()
	{
		_pool1 = gameObject.AddComponent<SimpleObjectPool>();
		_pool1.prefab = _coin1Prefab.gameObject;

		_pool5 = gameObject.AddComponent<SimpleObjectPool>();
		_pool5.prefab = _coin5Prefab.gameObject;

		_pool10 = gameObject.AddComponent<SimpleObjectPool>();
		_pool10.prefab = _coin10Prefab.gameObject;
	}
}
