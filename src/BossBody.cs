/*
 * Tracks the boss's stacked body segments and routes actions and hits to the head animator. Each
 * side collision explodes the current bottom segment. It then promotes the list segment whose
 * Leader was that bottom and removes it from _bodyParts. When one list segment is left, the head
 * plays its death and the list is cleared, so PartsLeft reaches 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBody : MonoBehaviour{

    [SerializeField] private List<BossPart> _bodyParts;
    [SerializeField] private BossPart _bottomPart;
    [SerializeField] private BossHeadAnimator _head;

    private BossMovement _movement;

    public int PartsLeft
    {
        get { return _bodyParts.Count; }
    }

    public BossHeadAnimator Head
    {
        get { return _head; }
    }

    public void Init(BossMovement pMovement, BossConfig pConf)
    {
        _movement = pMovement;
        _head.Init(_movement);
        _bottomPart.SetAsBottomPart(_movement.transform);
        
        foreach (var bodypart in _bodyParts)
        {
            bodypart.Init(pConf);
        }
    }

    internal void PerformAction(BossActionConfig pAction)
    {
        _head.PerformAction(pAction);
    }

    internal void HandleSelletecCollision(CollisionType pType)
    {
        if (pType != CollisionType.Side)
        {
            return;
        }

        if (_bodyParts.Count == 1)
        {
            _head.HandleDeath();
            _bodyParts.Clear();
        }
        else
        {
            _head.HandleSelletecCollision();
        }

        _bottomPart.Explode();
        foreach(var bodypart in _bodyParts)
        {
            if (bodypart.Leader == _bottomPart.transform)
            {
                // The break is required: removing from the list being iterated would make the next
                // foreach step throw.
                _bodyParts.Remove(bodypart);
                _bottomPart = bodypart;
                _bottomPart.SetAsBottomPart(_movement.transform);
                break;
            }
        }
    }
}
