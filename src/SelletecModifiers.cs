/*
 * Holds the current speed, size and rotation multipliers and the collision remaps taken from a
 * powerup. ResetModifiers returns them to neutral: multipliers of 1 and no remaps.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SelletecModifiers : MonoBehaviour
{
	public Action OnOverrideUsed;
	Vector2 _speedModifier = Vector2.one;
	float _sizeModifier = 1f;
	float _rotationModifier = 1f;
	List<CollisionOverride> _collisionOverrides = new List<CollisionOverride>();

	public Vector2 SpeedModifier
	{
		get
		{
			return _speedModifier;
		}
	}
	public float SizeModifier
	{
		get
		{
			return _sizeModifier;
		}
	}
	public float RotationModifier
	{
		get
		{
			return _rotationModifier;
		}
	}
    
	internal void ApplyPowerup(PowerupSettings pPowerup)
	{
		_speedModifier = pPowerup.SpeedModifier;
		_sizeModifier = pPowerup.SizeModifier;
		_rotationModifier = pPowerup.RotationModifier;
		// The powerup's list is stored by reference, so later changes to it show up here.
		_collisionOverrides = pPowerup.CollisionOverrides;
	}

	/// <summary>
	/// Returns the ToCollision of the first override whose FromCollision matches, and raises
	/// OnOverrideUsed only then. Otherwise the input comes back unchanged.
	/// </summary>
	public CollisionType GetCollisionOverride(CollisionType pCol)
	{
		CollisionType col = pCol;
		foreach (var collisionOverride in _collisionOverrides)
		{
			if (collisionOverride.FromCollision == pCol)
			{
				col = collisionOverride.ToCollision;
				if(OnOverrideUsed != null)
				{
					OnOverrideUsed();
				}
				break;
			}
		}
		return col;
	}

	internal void ResetModifiers()
	{
		_speedModifier = Vector2.one;
	    _sizeModifier = 1f;
	    _rotationModifier = 1f;
        // A new empty list is assigned instead of clearing, so the powerup's own list is left
        // untouched.
        _collisionOverrides = new List<CollisionOverride>();
	}
}
