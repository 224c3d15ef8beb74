using UnityEngine;

public class BossCollision
{
    SelletecMain _selletec;
    BossMain _boss;
    LevelBuilder _builder;
    int _collisionAmount;

    public bool CanCollide = true;

    float _bossBlockCollisionRadius = 3f; // 3 is good
    float _bossSelletecCollisionRadius = 1f;
    float _resetCollideDistance = 5f;

    public BossCollision(SelletecMain pSelletec, BossMain pBoss, LevelBuilder pBuilder)
    {
        _selletec = pSelletec;
        _boss = pBoss;
        _builder = pBuilder;
    }

    public bool HasCollided
    {
        get
        {
            return _collisionAmount > 0;
        }
    }

    public bool IsFirstCollision
    {
        get
        {
            return _collisionAmount == 1;
        }
    }

    public CollisionDirection CheckForSelletecBossCollision()
    {
        // reset collision
        if (_boss.Movement.transform.position.z > _selletec.Movement.transform.position.z + _resetCollideDistance) // when boss moves past selletec
        {
            _collisionAmount = 0;
        }

        var shortestDist = 0f;

        var dist = GetSelletecDistance();

        if (dist < shortestDist && !HasCollided)
        {
            _collisionAmount++;
            shortestDist = dist;

            return GetCollisionDirection();
        }

        return CollisionDirection.None;
    }

    internal Block CheckForBlockBossCollision()
    {
        var shortestDist = 0f;
        int closestRow = -1;
        int closestBlock = -1;

        for (int i = 0; i < _builder.BlockBuilder.ActiveRows.Count; i++)
        {
            // only check distance of rows that are near boss
            if (!CheckDistance(_builder.BlockBuilder.ActiveRows[i]))
                continue;

            for (int j = 0; j < _builder.BlockBuilder.ActiveRows[i].Blocks.Count; j++)
            {
                var block = _builder.BlockBuilder.ActiveRows[i].Blocks[j];

                // gate. immediately return it
                if (block.BlockType == BlockType.Gate && !block.HasCollided)
                {
                    if (block.transform.position.z < _boss.Movement.transform.position.z + _bossBlockCollisionRadius)
                    {
                        return block;
                    }
                }

                var dist = GetBlockDistance(block);

                if (dist < shortestDist && block.CanCollide)
                {
                    shortestDist = dist;
                    closestRow = i;
                    closestBlock = j;
                }
            }
        }

        if (closestRow != -1)
        {
            var block = _builder.BlockBuilder.ActiveRows[closestRow].Blocks[closestBlock];
            block.BossDestroyedThisBlock = true;
            return block;
        }

        return null;
    }

    bool CheckDistance(Row pRow)
    {
        float bossPos = _boss.Movement.transform.position.z;
        float rowPos = pRow.transform.position.z;

        if(Mathf.Abs(bossPos - rowPos) > 5f)
        {
            return false;
        }
        return true;
    }

    float GetSelletecDistance()
    {
        float dist = 0f;

        // get direction vector between boss and selletec
        Vector3 selletecDir = _selletec.Movement.CurrentPosition - _boss.Movement.transform.position;

        // must clamp it between collider radius to ensure correct distance calc          
        selletecDir.x = Mathf.Clamp(selletecDir.x, -_bossSelletecCollisionRadius, _bossSelletecCollisionRadius);
        selletecDir.z = Mathf.Clamp(selletecDir.z, -_bossSelletecCollisionRadius, _bossSelletecCollisionRadius);

        // clamp it to boss radius so that hypothenuse calc is accurate
        Vector3 finalPos = _boss.Movement.transform.position + selletecDir;

        // get distance between clamped pos + player
        dist = Vector3.Distance(_selletec.Movement.CurrentPosition, finalPos);

        // subtract player radius from hypotenuse to get true dist to boss
        dist -= _selletec.Size.CollisionRadius;

        return dist;
    }

    float GetBlockDistance(Block pBlock)
    {
        float dist = 0f;

        // get direction vector between block and boss
        Vector3 blockDir = _boss.Movement.transform.position - pBlock.transform.position;

        // must clamp it between collider radius to ensure correct distance calc          
        blockDir.x = Mathf.Clamp(blockDir.x, -pBlock.CollisionRadius, pBlock.CollisionRadius);
        blockDir.z = Mathf.Clamp(blockDir.z, -pBlock.CollisionRadius, pBlock.CollisionRadius);			

        // clamp it to block radius so that hypothenuse calc is accurate
        Vector3 finalPos = pBlock.transform.position + blockDir;

        // get distance between clamped pos + boss
        dist = Vector3.Distance(_boss.Movement.transform.position, finalPos);

        // subtract boss radius from hypotenuse to get true dist to block
        dist -= _bossBlockCollisionRadius;

        return dist;
    }

    internal CollisionDirection GetCollisionDirection()
    {
        CollisionDirection direction;

        float xDiff = _selletec.transform.position.x - _boss.Movement.transform.position.x;
        float zDiff = _selletec.transform.position.z - _boss.Movement.transform.position.z;

        // left or right collision if abs of xDiff > abs of zDiff
        if (Mathf.Abs(xDiff) > Mathf.Abs(zDiff))
        {
            // left collision
            if (xDiff < 0f)
            {
                direction = CollisionDirection.Left;

                // if npukk is moving left, this is front collision
                if (_selletec.Movement.PlayerDirection == -1f)
                {
                    direction = CollisionDirection.Front;
                }
            }
            // right collision
            else
            {
                direction = CollisionDirection.Right;

                // if npukk is moving right, this is front collision
                if (_selletec.Movement.PlayerDirection == 1f)
                {
                    direction = CollisionDirection.Front;
                }
            }
        }
        // either: front, frontleft, front right (left and right are only exposed for player collision)
        else
        {
            if (zDiff > 0f)
            {
                // left collision
                if (xDiff < 0f)
                {
                    direction = CollisionDirection.Left;
                }
                // right collision
                else
                {
                    direction = CollisionDirection.Right;
                }
            }
            else
            {
                // relative position is < 0, so it's a front collision
                direction = CollisionDirection.Front;
            }
        }

        return direction;
    }
}
