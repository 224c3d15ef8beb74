/*
 * Runs the per-frame gameplay simulation once Init has wired it to the level builder, the player,
 * the loop, the level, the block modifier and the boss manager. In Gameplay or Outro, LateUpdate
 * eases rotation and forward speed toward their targets. It then advances player movement in small
 * substeps and tests for a block hit after each one. A hit is classified into a CollisionType,
 * possibly overridden by player modifiers, applied to the block and broadcast through OnCollision.
 * Level events set the per-level speed factor and create or drop a BossCollision, which is checked
 * each frame while a boss is current.
 */
using System;
using UnityEngine;

public class GameEngine : MonoBehaviour
{
	/// <summary>
	/// Friction values act as per-frame rates at this frame rate, and the smoothing rescales them
	/// to the real frame time.
	/// </summary>
	private const float frameRateTarget = 60f;

	[SerializeField]
	private GameplayConfig _config;

	public Action<Block, CollisionType> OnCollision;
	public Action<CollisionType> OnBossCollision;
	public Action OnSpeedBoost;
	private GameEngineCollision _collision;
	private BossCollision _bossCollision;
	private SelletecMain _selletecMain;
	private GameLoopManager _loopMan;
	private LevelManager _levelManager;
	private BlockModifier _blockMod;
	private BossManager _bossMan;

	private LevelBuilder _builder;
	private bool _isInitialized;

	private float _targetRotationAmount;
	private Vector2 _targetSpeed;
	private Vector2 _startSpeed;
	/// <summary>
	/// Per-axis level speed factor; it stays at one until an objective start or a boss start sets
	/// it.
	/// </summary>
	private Vector2 _levelSpeed = Vector2.one;

	public Vector2 CurrentSpeed
	{
		get;
		private set;
	}

	public float CurrentRotationSpeed
	{
		get;
		private set;
	}

	internal void Init(LevelBuilder pBuilder, SelletecMain pSelletecMain, GameLoopManager pLoopMan, LevelManager pLevelMan, BlockModifier pBlockMod, BossManager pBossMan)
	{
		_builder = pBuilder;
		_bossMan = pBossMan;
		_selletecMain = pSelletecMain;
		_loopMan = pLoopMan;
		_collision = new GameEngineCollision(pBuilder, pSelletecMain);

		_loopMan.OnChangedState += HandleChangedState;

		_levelManager = pLevelMan;
		_levelManager.OnLevelFailed += HandleLevelFailed;
		_levelManager.OnLevelLoaded += HandleLevelLoaded;
		_levelManager.OnLevelUnloaded += HandleLevelUnloaded;

		_isInitialized = true;
		_blockMod = pBlockMod;
	}

	private void HandleLevelFailed(Level pLevel)
	{
		_targetRotationAmount = 0f;
		_targetSpeed = Vector2.zero;
		_bossCollision = null;
	}

	private void HandleLevelLoaded(Level pLevel)
	{
		pLevel.OnObjectiveStarted += HandleObjectiveStarted;
		pLevel.OnBossStarted += HandleBossStarted;
		pLevel.OnBossComplete += HandleBossComplete;
	}

	private void HandleBossComplete(BossConfig obj)
	{
		_bossCollision = null;
	}

	private void HandleLevelUnloaded(Level pLevel)
	{
		pLevel.OnObjectiveStarted -= HandleObjectiveStarted;
		pLevel.OnBossStarted -= HandleBossStarted;
		pLevel.OnBossComplete -= HandleBossComplete;
	}

	private void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
	{
		if (pNewState != GameLoopState.Gameplay)
		{
			return;
		}

		// Coming from Intro, the speed eases up from zero. Returning from Paused keeps the current
		// speeds. Any other earlier state starts at the configured speed.
		if (pPrevState == GameLoopState.Intro)
		{
			StartGameplay(Vector2.zero);
		}
		else if (pPrevState != GameLoopState.Paused)
		{
			StartGameplay(_config.Speed);
		}
	}

	private void StartGameplay(Vector2 pStartSpeed)
	{
		_startSpeed = pStartSpeed;
		CurrentSpeed = _startSpeed;
		CurrentRotationSpeed = _config.RotationSpeed;
		_targetRotationAmount = _config.RotationSpeed;
		_targetSpeed = _config.Speed;
	}

	private void HandleCollision(Block pCollidingBlock)
	{
		CollisionType colType = CollisionType.None;

		// The tests run in order, so gates and bear pickup pass through before direction is even
		// measured.
		if (pCollidingBlock.BlockType == BlockType.Gate)
		{
			colType = CollisionType.PassThrough;
		}
		else if (_selletecMain.IsPickedUpByBear)
		{
			colType = CollisionType.PassThrough;
		}
		else
		{
			CollisionDirection dir = _collision.GetCollisionDirection(pCollidingBlock);
			if (pCollidingBlock.BlockType == BlockType.DeathFromAllSides)
			{
				colType = (dir == CollisionDirection.Front) ? CollisionType.DeathFront : CollisionType.DeathSide;
			}
			else if (pCollidingBlock.BlockType == BlockType.Hole)
			{
				colType = CollisionType.PassThrough;
			}
			else if (pCollidingBlock.BlockType == BlockType.Solid && IsSqueezed(pCollidingBlock, dir))
			{
				colType = CollisionType.DeathSqueeze;
			}
			else if (dir == CollisionDirection.Front && (pCollidingBlock.BlockType == BlockType.ActivateFromSide || pCollidingBlock.BlockType == BlockType.Solid))
			{
				colType = CollisionType.DeathFront;
			}
			else
			{
				// Everything else, such as ActivateFromSide or Solid hit from a side, counts as a
				// Side hit.
				colType = CollisionType.Side;
			}
		}

		colType = _selletecMain.Modifiers.GetCollisionOverride(colType);

		// The block is updated before listeners run, so they see its hit counter already
		// incremented.
		pCollidingBlock.HandleCollisionType(colType);

		if (OnCollision != null)
		{
			OnCollision(pCollidingBlock, colType);
		}
	}

	private void HandleSelletecBossCollision(CollisionDirection dir)
	{
		CollisionType colType = (dir == CollisionDirection.Front) ? CollisionType.DeathFront : CollisionType.Side;

		if (OnBossCollision != null)
		{
			OnBossCollision(colType);
		}
	}

	/// <summary>
	/// True only for a Solid MovingBlock hit from the left or right while the player is within 0.4
	/// of the wall on that same side.
	/// </summary>
	private bool IsSqueezed(Block pCollidingBlock, CollisionDirection pDirection)
	{
		if (pCollidingBlock.BlockType != BlockType.Solid || !(pCollidingBlock is MovingBlock))
		{
			return false;
		}

		bool squeeze = false;
		//Go into setup when block is moving in direction of wall torwards which Selletec is standing
		if (pDirection == CollisionDirection.Right && _selletecMain.Movement.IsCloseToRightWall(0.4f))
		{
			squeeze = true;
		}
		else if (pDirection == CollisionDirection.Left && _selletecMain.Movement.IsCloseToLeftWall(0.4f))
		{
			squeeze = true;
		}

		return squeeze;
	}

	private void LateUpdate()
	{
		if (!_isInitialized)
		{
			return;
		}
		if (_loopMan.CurrentState == GameLoopState.Gameplay || _loopMan.CurrentState == GameLoopState.Outro)
		{
			UpdateRotation();
			UpdateSpeed();
			MultiUpdate();

			UpdateBossCollision();
		}
	}

	private void UpdateBossCollision()
	{
		// A BossCollision exists only between a boss start and that boss's completion or a level
		// failure.
		if (_bossMan.CurrentBoss != null)
		{
			if (_bossCollision != null)
			{
				Block blockHitByBoss = _bossCollision.CheckForBlockBossCollision();
				if (blockHitByBoss != null)
				{
					//Boss was hit
					blockHitByBoss.HandleCollisionType(CollisionType.PassThrough);
				}
				CollisionDirection hitSelletec = _bossCollision.CheckForSelletecBossCollision();
				if (hitSelletec != CollisionDirection.None)
				{
					//Selletec was hit
					HandleSelletecBossCollision(hitSelletec);
				}
			}
		}
	}

	private void MultiUpdate()
	{
		float dT = Time.deltaTime;
		float tStep = 0.01f;

		// Splits the frame into 0.01 s steps with the remainder last: 0.025 s runs ticks of 0.01,
		// 0.01 and 0.005. At most one block hit is handled per tick.
		while (dT > 0.0f)
		{
			float tick = Mathf.Min(dT, tStep);
			dT -= tStep;

			_selletecMain.Movement.MultiUpdate(tick);

			Block hitBlock = _collision.CheckForCollision();
			if (hitBlock != null)
			{
				HandleCollision(hitBlock);
			}
		}
	}

	internal void TriggerSpeedBoost()
	{
		// The boost is instant; UpdateSpeed then eases it back toward the target each frame and
		// caps it at MaxSpeed.
		CurrentSpeed += _config.BoostSpeed;
		CurrentRotationSpeed += _config.BoostRotationSpeed;

		if (OnSpeedBoost != null)
		{
			OnSpeedBoost();
		}
	}

	private void UpdateSpeed()
	{
		_targetSpeed.y = _levelSpeed.y * _config.Speed.y * _selletecMain.Modifiers.SpeedModifier.y * _blockMod.SpeedModifier.y;
		_targetSpeed.x = _levelSpeed.x * _config.Speed.x * _selletecMain.Modifiers.SpeedModifier.x * _blockMod.SpeedModifier.x;

		// Frame-rate independent easing: with Friction 6 the factor is 1 - 0.9^1 = 0.1 at 60 fps
		// and 1 - 0.9^2 = 0.19 at 30 fps, the same as two 60 fps frames.
		CurrentSpeed = Vector2.Lerp(CurrentSpeed, _targetSpeed, 1.0f - Mathf.Pow(1.0f - _config.Friction / frameRateTarget, frameRateTarget * Time.deltaTime));
		// Caps each axis separately, from above only.
		CurrentSpeed = Vector2.Min(CurrentSpeed, _config.MaxSpeed);
	}

	private void UpdateRotation()
	{
		_targetRotationAmount = _config.RotationSpeed * _blockMod.Rotation * _selletecMain.Modifiers.RotationModifier;
		CurrentRotationSpeed = Mathf.Lerp(CurrentRotationSpeed, _targetRotationAmount, 1.0f - Mathf.Pow(1.0f - _config.RotationFriction / frameRateTarget, frameRateTarget * Time.deltaTime));
	}

	private void HandleObjectiveStarted(Level pLevel)
	{
		_levelSpeed = pLevel.Config.Speed;
	}

	private void HandleBossStarted(BossConfig pBoss, BossMain pBossMain)
	{
		_levelSpeed = pBoss.LevelSpeed;
		// Built from the boss manager's current boss, not from the pBossMain argument.
		_bossCollision = new BossCollision(_selletecMain, _bossMan.CurrentBoss, _builder);
	}
}
