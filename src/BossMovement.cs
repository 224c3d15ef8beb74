/*
 * Moves the boss with LeanTween tweens to targets set by a named destination measured against the
 * Selletec's z. Init picks a random start lane. Actions and the intro request moves; each move
 * replaces any running tween, and arrival raises OnReachedTarget. Side collisions make all later
 * action moves faster.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossMovement : MonoBehaviour
{
    [SerializeField] private ParticleSystem _particles;
    private   SelletecMain    _selletecMain;
    public    Action      OnReachedTarget;
    public    Action      OnBeginMove;
    private   BossConfig  _config;
    private   BossMove    _currentMove;
    /// <summary>
    /// _currentMove changes only when a move actually starts, so this reflects the last move
    /// started, not the current position.
    /// </summary>
    public    bool        IsAtBaseline => _currentMove == BossMove.BaseLine || _currentMove == BossMove.RandomAtBaseLine;
    private   Vector3     _startPosition;
    /// <summary>
    /// Divides action move speeds. It starts at 1, and each side collision multiplies it by the
    /// config's SpeedMultiplier; for example, two hits with 1.5 give 2.25, so a move takes 1/2.25
    /// of its base time.
    /// </summary>
    private float       _currentMultiplier;
    internal  void        Init(SelletecMain pSelletecMain, BossConfig pConfig)
    {
        // The start position must be recorded before any move, because GetLocalPosition measures
        // the Selletec's z from it.
        _startPosition      = transform.position;
        _config             = pConfig;
        _selletecMain           = pSelletecMain;
        SetStartPosition();
        _currentMultiplier  = 1;
    }

    internal void MoveToBaseLine() { MoveToDestination(BossMove.BaseLine, 0.06f, LeanTweenType.linear); }

    internal void PerformAction(BossActionConfig pAction) { StartCoroutine(PerformActionRoutine(pAction)); }

    private IEnumerator PerformActionRoutine(BossActionConfig pAction)
    {
        yield return new WaitForSeconds(pAction.TellDuration);
        MoveToDestination(pAction.MoveDestination, pAction.MoveSpeed/_currentMultiplier, pAction.MoveCurve);
    }

   private void SetStartPosition()
   {
       List<int> possiblePositions = new();
       // The even numbers from 2 to 7 give a starting x of 2, 4 or 6.
       for (int i = 2; i < 8; i++)
       {
           if (i % 2 == 0)
           {
               possiblePositions.Add(i);
           }
       }

       Vector3 pos = transform.localPosition;
       pos.x = possiblePositions.RandomItem();
       transform.localPosition = pos;
   }
   private void MoveToDestination(BossMove pMove, float pSpeed = 0.08f, LeanTweenType curve = LeanTweenType.easeInOutQuart)
   {
       // Cancelling first means a new request always stops a move in progress, even when the new
       // target then proves too close to move to.
       LeanTween.cancel(gameObject);
       Vector3 target = GetLocalPosition(pMove);
       // pSpeed works as seconds per unit of half the distance: moving 10 units at 0.06 takes 0.06
       // * 5 = 0.3 seconds. A target less than 0.4 units away is ignored, which leaves
       // _currentMove unchanged and raises no arrival.
       float distance = Vector3.Distance(transform.localPosition, target)/2;
       if(distance < 0.2f)
       {
           return;
       }

       float   time    = pSpeed * distance;
       _currentMove = pMove;
       LeanTween.moveLocal(gameObject, target, time).setEase(curve).setOnComplete(HandleReachedTarget);
   }

   internal void HandleCollision(CollisionType pType)
   {
       if(pType == CollisionType.Side)
       {
           _currentMultiplier *= _config.SpeedMultiplier;
       }
   }

   internal void MoveToRandomAfterSelletecDeath()
   {
       MoveToDestination(BossMove.RandomAtGamoverLine, 0.25f, LeanTweenType.easeInOutQuad);
   }

   private void HandleReachedTarget()
   {
       _particles.Stop();
       OnReachedTarget?.Invoke();
   }

   private Vector3 GetLocalPosition(BossMove pMoveDestination)
   {
       Vector3 targetPos = Vector3.zero;
       // The Selletec's world z is taken relative to the boss's start to give a local z. Each
       // destination then adds part of SelletecOffset: none for Selletec, half for Bluff, the full
       // amount for the baselines and twice the amount for the game-over line.
       float selletecZ   = _selletecMain.transform.position.z - _startPosition.z;
       switch (pMoveDestination)
       {
           case BossMove.BaseLine:
               targetPos.z = selletecZ + _config.SelletecOffset;
               targetPos.x = transform.localPosition.x;
               break;
           case BossMove.RandomAtBaseLine:
               targetPos.z = selletecZ + _config.SelletecOffset;
               targetPos.x = GetStrafePosition();
               break;
           case BossMove.Selletec:
               targetPos.z = selletecZ;
               targetPos.x = transform.localPosition.x;
               break;
           case BossMove.Bluff:
               targetPos.z = selletecZ + _config.SelletecOffset *0.5f;
               targetPos.x = transform.localPosition.x;
               break;
           case BossMove.RandomAtGamoverLine:
               targetPos.z = selletecZ + _config.SelletecOffset*2;
               targetPos.x = GetStrafePosition();
               break;
       }

       targetPos.y = 0;
       return targetPos;
   }

   private int GetStrafePosition()
   {
       // Candidates are the even numbers from 0 to 14 that lie more than tileWidth from the
       // current x; at x = 4 that leaves 12 and 14, and at x = 8 it leaves only 0.
       int                    tileWidth   = 6;
       List<int>              possiblePos = new();
       for (int i = 0; i < 15; i++)
       {
           if (i % 2 == 0)
           {
	           if(i > transform.localPosition.x + tileWidth || i < transform.localPosition.x - tileWidth)
	           {
		           possiblePos.Add(i);
	           }
           }
       }

       if(possiblePos.Count == 0)
       {
	       Debug.LogError($"No possible strafe positions");
       }
       return possiblePos.RandomItem();
   }

   internal void HandleDeath()
   {
	   // Stops every tween on the boss, so it no longer moves after death.
	   LeanTween.cancel(gameObject, true);
   }
}
