/*
 * Banks coins on the first collision with a block: the block's own coin count during gameplay,
 * otherwise a single coin when the block's objective type is Coin.
 */
using UnityEngine;

public class CoinCollector
{
    GameLoopManager _loopMan;
    GameData _gameData;

	public CoinCollector(GameLoopManager pLoopMan, GameData pData)
	{
        _gameData = pData;
        _loopMan = pLoopMan;
        _loopMan.Engine.OnCollision += HandleCollision;
	}

    void HandleCollision(Block pBlock, CollisionType pColType)
    {
        // coin block
        if (pBlock.HasCoins && _loopMan.CurrentState == GameLoopState.Gameplay && pBlock.IsFirstCollision)
        {
            _gameData.GoldData.AddCoinsToBank(pBlock.Coins);
        }
        else if (pBlock.BlockObjectiveType == BlockObjectiveType.Coin && pBlock.IsFirstCollision)
        {
            _gameData.GoldData.AddCoinsToBank(1);
        }
    }
}
