/*
 * Finds which block the player is touching and from where. CheckForCollision looks only at rows
 * within 5 units in z. It returns an untouched gate as soon as the gate reaches the player's front
 * edge, and otherwise returns the collidable block with the deepest overlap. Along the way it
 * re-enables blocks the player has left. GetCollisionDirection turns the offset between player and
 * block into Front, Left or Right.
 */
using UnityEngine;

public class GameEngineCollision
{
	private LevelBuilder _builder;
	private SelletecMain _selletecMain;

	public GameEngineCollision(LevelBuilder pBuilder, SelletecMain pSelletecMain)
	{
		_builder = pBuilder;
		_selletecMain = pSelletecMain;
	}

	public Block CheckForCollision()
	{
		// Starting at zero means only negative distances, which are overlaps, can be chosen.
		float minDist = 0f; //Shortest distance between Selletec pivot point and block
		int blockRowIndex = -1; //The index of the closest block
		int blockIndex = -1;

		for (int i = 0; i < _builder.BlockBuilder.ActiveRows.Count; i++)
		{
			bool closeEnough = CheckDistance(_builder.BlockBuilder.ActiveRows[i]);
			if (!closeEnough)
			{
				continue;
			}

			for (int j = 0; j < _builder.BlockBuilder.ActiveRows[i].Blocks.Count; j++)
			{
				Block block = _builder.BlockBuilder.ActiveRows[i].Blocks[j];

				if (block.BlockType == BlockType.Gate && !block.HasCollided)
				{
					// Gates fire on z alone, whatever the x offset, and HasCollided stops repeats
					// until Restore.
					if (block.transform.position.z < _selletecMain.transform.position.z + _selletecMain.Size.CollisionRadius)
					{
						return block;
					}
				}

				float distance = GetDistance(_selletecMain, block);

				if (distance < minDist && block.CanCollide)
				{
					minDist = distance;
					blockRowIndex = i;
					blockIndex = j;
				}
				else if (distance > 0f && !block.CanCollide && !block.BossDestroyedThisBlock)
				{
					block.CanCollide = true;
				}
			}
		}

		if (blockRowIndex != -1)
		{
			return _builder.BlockBuilder.ActiveRows[blockRowIndex].Blocks[blockIndex];
		}

		return null;
	}

	private bool CheckDistance(Row pRow)
	{
		float selletecZ = _selletecMain.transform.position.z;
		float rowZ = pRow.transform.position.z;
		if (Mathf.Abs(selletecZ - rowZ) > 5.0f)
		{
			return false;
		}
		return true;
	}

	private float GetDistance(SelletecMain pSelletecMain, Block pBlock)
	{
		float distance = 0f;

		Vector3 blockToSelletec = _selletecMain.Movement.CurrentPosition - pBlock.transform.position;
		// Clamping the offset to the footprint gives the closest block point: a block at the
		// origin with radius 1 and the player at (3, 0, 0.5) give (1, 0, 0.5), distance 2, minus a
		// player radius of 0.5, which is 1.5.
		blockToSelletec.x = Mathf.Clamp(blockToSelletec.x, -pBlock.CollisionRadius, pBlock.CollisionRadius);
		blockToSelletec.z = Mathf.Clamp(blockToSelletec.z, -pBlock.CollisionRadius, pBlock.CollisionRadius);
		Vector3 closestPtOnBlock = pBlock.transform.position + blockToSelletec;

		distance = Vector3.Distance(_selletecMain.Movement.CurrentPosition, closestPtOnBlock);
		distance -= _selletecMain.Size.CollisionRadius;

		return distance;
	}

	internal CollisionDirection GetCollisionDirection(Block pBlock)
	{
		CollisionDirection dir;
		float dx = _selletecMain.transform.position.x - pBlock.transform.position.x;
		float dz = _selletecMain.transform.position.z - pBlock.transform.position.z;
		// When x dominates, negative dx gives Left and positive dx gives Right. Either becomes
		// Front when PlayerDirection is -1 for negative dx or 1 for positive dx: dx -0.8, dz 0.3
		// with PlayerDirection -1 gives Front.
		if (Mathf.Abs(dx) > Mathf.Abs(dz))
		{
			if (dx < 0)
			{
				dir = CollisionDirection.Left;
				if (_selletecMain.Movement.PlayerDirection == -1f)
				{
					dir = CollisionDirection.Front;
				}
			}
			else
			{
				dir = CollisionDirection.Right;
				if (_selletecMain.Movement.PlayerDirection == 1f)
				{
					dir = CollisionDirection.Front;
				}
			}
		}
		else
		{
			// When z dominates, a player ahead of the block gets Left or Right by the sign of dx,
			// and a player level with or behind it gets Front.
			if (dz > 0)
			{
				if (dx < 0)
				{
					dir = CollisionDirection.Left;
				}
				else
				{
					dir = CollisionDirection.Right;
				}
			}
			else
			{
				dir = CollisionDirection.Front;
			}
		}

		return dir;
	}
}
