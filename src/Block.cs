/*
 * Holds one track block's settings and its state between hits. Setup, called with the current
 * level, resets all three reactions and the hit counter, rolls a coin value from the level-to-coin
 * table and, if enabled, turns the block by a multiple of a quarter turn. HandleCollisionType
 * counts every hit and clears CanCollide. Only the first hit after a reset picks a reaction by
 * collision type, and that reaction plays one physics step later through a coroutine. Restore
 * undoes the reactions and counters so a reused block starts over.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the coin table: a level range and a coin range, with all four bounds inclusive.
/// </summary>
[Serializable]
public class CoinValueInterval
{
	[Tooltip("Inclusive")]
	public int MinLevel;
	[Tooltip("Inclusive")]
	public int MaxLevel;
	[Tooltip("Inclusive")]
	public int MinCoins;
	[Tooltip("Inclusive")]
	public int MaxCoins;

	public CoinValueInterval()
	{
	}
}
/// <summary>
/// The visual and sound response to a hit; Restore reverses the object toggles and the animator
/// flag that React sets.
/// </summary>
[Serializable]
public class BlockReaction
{
	public GameObject ObjectToHide;
	public GameObject ObjectToShow;
	public Animator Animator;
	public string AnimatorBool;

	[SoundGroup]
	public string SoundEffectGroup;

	public BlockReaction()
	{
	}

	public void React(bool pPlaySound = true)
	{

		if (ObjectToHide)
		{
			ObjectToHide.SetActive(false);
		}
		if (ObjectToShow)
		{
			ObjectToShow.SetActive(true);
		}
		if (Animator != null && Animator.gameObject.activeSelf)
		{
			Animator.SetBool(AnimatorBool, true);
		}
		if (pPlaySound)
		{
			MasterAudio.PlaySound(SoundEffectGroup);
		}
	}

	public void Restore()
	{

		if (Animator != null && Animator.gameObject.activeInHierarchy)
		{
			Animator.SetBool(AnimatorBool, false);
		}
		if (ObjectToHide)
		{
			ObjectToHide.SetActive(true);
		}
		if (ObjectToShow)
		{
			ObjectToShow.SetActive(false);
		}
	}
}

public class Block : MonoBehaviour
{
	[Header("Block settings")]
	[SerializeField] protected BlockType _blockType;
	[SerializeField] private string _name;
	[SerializeField] private string _letter;
	[SerializeField] private Sprite _icon;
	[SerializeField] private PowerupType _awardBoosterType;
	[SerializeField] private Vector2 _blockCollisionSize;
	[SerializeField] private BlockObjectiveType _blockObjectiveType;
	[SerializeField] private BlockModifierConfig _blockModifierConfig;
	[SerializeField] private bool _randomRotation;
	[Header("Coin values")]
	[SerializeField] private List<CoinValueInterval> _coinValues;
	[Header("Reactions")]
	[SerializeField] protected BlockReaction _frontCollideReaction;
	[SerializeField] protected BlockReaction _sideCollideReaction;
	[SerializeField] protected BlockReaction _passThroughReaction;

	public bool BossDestroyedThisBlock;
	/// <summary>
	/// Counts hits since the last Restore, and HasCollided and IsFirstCollision read it. It is
	/// incremented before the engine notifies listeners, so IsFirstCollision is true during the
	/// first hit's notifications.
	/// </summary>
	private int _collisionAmount;
	/// <summary>
	/// Cleared on every hit. GameEngineCollision sets it back once the player no longer overlaps
	/// the block, unless BossDestroyedThisBlock is set.
	/// </summary>
	public bool CanCollide = true;
	/// <summary>
	/// Half-width of the square x/z footprint that GameEngineCollision clamps against.
	/// </summary>
	public float CollisionRadius = 1f;

	public string Letter
	{
		get { return _letter; }
	}
	public string Name
	{
		get { return _name; }
	}
	public BlockType BlockType
	{
		get { return _blockType; }
	}
	public bool HasCoins
	{
		get { return _coinValues.Count > 0; }
	}
	public bool HasCollided
	{
		get { return _collisionAmount > 0; }
	}
	public bool IsFirstCollision
	{
		get { return _collisionAmount == 1; }
	}
	public PowerupType AwardPowerupType
	{
		get { return _awardBoosterType; }
	}
	public BlockModifierConfig ModConf
	{
		get { return _blockModifierConfig; }
	}
	public int Coins { get; private set; }
	public Sprite Icon
	{
		get { return _icon; }
	}
	public BlockObjectiveType BlockObjectiveType
	{
		get { return _blockObjectiveType; }
	}

	internal virtual void Setup(int pCurrentLevel)
	{
		Restore();
		RandomizeCoins(pCurrentLevel);
		RandomizeRotation();
	}

	private void RandomizeRotation()
	{
		if (!_randomRotation)
		{
			return;
		}

		// Range with ints excludes the upper bound, so the factor is 0 to 3 and the y angle is 0,
		// 90, 180 or 270.
		int yRot = UnityEngine.Random.Range(0, 4) * 90;

		Vector3 rot = transform.localEulerAngles;
		rot.y = yRot;
		transform.localEulerAngles = rot;
	}

	private void RandomizeCoins(int pCurrentLevel)
	{
		if (_coinValues.Count <= 0)
		{
			//Dont have coins
			Coins = 0;
			return;
		}

		// -1 marks no match; the first interval in list order that contains the level wins.
		int coins = -1;
		foreach (CoinValueInterval interval in _coinValues)
		{
			if (pCurrentLevel >= interval.MinLevel && pCurrentLevel <= interval.MaxLevel)
			{
				// The +1 makes MaxCoins reachable: MinCoins 2 and MaxCoins 4 give Range(2, 5), so
				// 2, 3 or 4.
				coins = UnityEngine.Random.Range(interval.MinCoins, interval.MaxCoins + 1);
				break;
			}
		}

		// A level outside every interval uses the last one: with intervals 1-5 and 6-10, level 12
		// rolls from the 6-10 entry's coin range.
		if (coins == -1)
		{
			CoinValueInterval lastInterval = _coinValues[_coinValues.Count - 1];
			coins = UnityEngine.Random.Range(lastInterval.MinCoins, lastInterval.MaxCoins + 1);
		}

		Coins = coins;
	}

	internal void HandleCollisionType(CollisionType pType)
	{
		_collisionAmount++;
		CanCollide = false;

		// Later hits only count and keep CanCollide false; no reaction plays again until Restore.
		if (_collisionAmount == 1)
		{
			switch (pType)
			{
				// None still counts as a hit but shows nothing.
				case CollisionType.None:
					break;
				case CollisionType.Side:
					HandleSideCollision();
					break;
				case CollisionType.PassThrough:
					RemoteTrigger();
					break;
				case CollisionType.DeathFront:
					HandleFrontCollision();
					break;
				case CollisionType.DeathSide:
					RemoteTrigger();
					break;
				case CollisionType.DeathSqueeze:
					HandleFrontCollision();
					break;
			}
		}
	}

	protected virtual void HandleFrontCollision()
	{
		StartCoroutine(ReactNextUpdate(_frontCollideReaction));
	}

	protected virtual void HandleSideCollision()
	{
		StartCoroutine(ReactNextUpdate(_sideCollideReaction));
	}

	protected virtual void RemoteTrigger()
	{
		StartCoroutine(ReactNextUpdate(_passThroughReaction));
	}

	/// <summary>
	/// Defers the reaction until after the next physics step and plays it with its sound.
	/// </summary>
	private IEnumerator ReactNextUpdate(BlockReaction reaction)
	{
		yield return new WaitForFixedUpdate();
		reaction.React(true);
	}

	public virtual void Restore()
	{
		_frontCollideReaction.Restore();
		_sideCollideReaction.Restore();
		_passThroughReaction.Restore();
		_collisionAmount = 0;
		CanCollide = true;
		BossDestroyedThisBlock = false;
	}

}
