/*
 * Chooses the boss's next action. When the boss is off its baseline, GetAction returns
 * ReturnAction. Otherwise it draws a weighted random action from the attack list if CanAttack
 * holds, or from the general list if not. CanAttack uses the boss's and Selletec's positions and
 * Selletec's running direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossAI : MonoBehaviour
{
    private BossConfig _config;
    private BossMovement _movement;
    private SelletecMain _selletec;

    internal void Init(BossMovement pMovement, BossConfig pConfig, SelletecMain pSelletecMain)
    {
        _config = pConfig;
        _movement = pMovement;
        _selletec = pSelletecMain;
    }

    internal BossActionConfig GetAction(BossActionConfig pPreviousAction)
    {
        BossActionConfig selectedAction = null;

        bool isSelletecBehind = CanAttack();

        if (!_movement.IsAtBaseline)
        {
            selectedAction = _config.ReturnAction;
        }
        else if (isSelletecBehind)
        {
            selectedAction = GetRandomAction(_config.AttackActions);
        }
        else
        {
            selectedAction = GetRandomAction(_config.Actions);
        }
        
        return selectedAction;
    }

    /// <summary>
    /// Weighted pick: rand is drawn from 0 to weightSum - 1, and the first action whose
    /// running total passes it wins. Example: weights 10, 30 and 60 give a sum of 100; rand 25
    /// passes 10, then 40 passes it, so index 1 is chosen.
    /// </summary>
    private BossActionConfig GetRandomAction(List<BossActionWeight> pActions)
    {
        BossActionConfig actionToPerform = null;

        List<int> Weights = new List<int>();
        int weightSum = 0;
        foreach (var action in pActions)
        {
            Weights.Add(action.Weight);
        }
        foreach (var w in Weights)
        {
            weightSum += w;
        }

        int i = 0;

        int accumulatedWeight = 0;
        int rand = Random.Range(0, weightSum);
        for (i = 0; i < Weights.Count; i++)
        {
            accumulatedWeight += Weights[i];
            if (accumulatedWeight > rand)
            {
                break;
            }
        }
        // Reached only when the loop finds no entry, as with an empty list.
        if (i >= pActions.Count)
        {
            Debug.LogError("Didn't find weighted following action at index " + i + ". Picking one at random");
            actionToPerform = pActions.RandomItem().Action;
        }
        else
        {
            actionToPerform = pActions[i].Action;
        }

        return actionToPerform;
    }

    private bool CanAttack()
    {
        bool canAttack = false;
        bool isInLeftSideOfArena = _movement.transform.localPosition.x < 8;
        // The cast truncates the wall distance before the integer halving, e.g. walls at 0.3 and
        // 15.6 give 15 and then 7.
        int halfArenaPos = (int)(_selletec.Movement.RightWallPos - _selletec.Movement.LeftWallPos) / 2;
        bool isSelletecOnLeftSide = _selletec.transform.localPosition.x < halfArenaPos;
        bool isRunningLeft = _selletec.Movement.PlayerDirection < 0;

        // Example: boss at x 3, Selletec at x 10 with halfArenaPos 7 and direction -1 gives true; the
        // second branch is the mirrored case, with Selletec running right.
        if (isInLeftSideOfArena && !isSelletecOnLeftSide && isRunningLeft)
        {
            canAttack = true;
        }
        else if (!isInLeftSideOfArena && isSelletecOnLeftSide && !isRunningLeft)
        {
            canAttack = true;
        }
        return canAttack;
    }
}
