/*
 * Each LateUpdate during gameplay, moves registered objects backward at the engine's forward speed
 * and scrolls a global ice shader offset by the same speed. An object whose local z drops below
 * its visible distance is removed from the list and told through HandleOutOfView.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelMover : MonoBehaviour {

    float _iceOffset = 0;

    GameLoopManager _loopMan;

    List<MovableObject> _movables = new List<MovableObject>();

    internal void Init (GameLoopManager pLoopMan) {
        _loopMan = pLoopMan;
        _loopMan.OnChangedState += HandleChangedState;
    }

    void HandleChangedState (GameLoopState pPrevState, GameLoopState pNewState) {
        // Entering Intro sets the ice offset back to 0, so each run starts the pattern afresh.
        if (pNewState == GameLoopState.Intro) {
            ResetIce ();
        }

    }

    void ResetIce () {
        _iceOffset = 0;
        Shader.SetGlobalFloat ("_iceOffset", _iceOffset);
    }

    public void AddMovable (MovableObject pObject) {
        if (_movables == null) {
            _movables = new List<MovableObject> ();
        }
        if (_movables.Contains (pObject)) {
            Debug.LogError ("movable already exist " + pObject.GetTransform().name);
            return;
        }

        _movables.Add (pObject);
    }

    private void LateUpdate () {
        if (_loopMan != null && _loopMan.CurrentState == GameLoopState.Gameplay) {
            MoveIce ();
            MoveObjects ();
        }
    }

    void MoveIce () {
        _iceOffset += (_loopMan.Engine.CurrentSpeed.y * Time.deltaTime);
        // The offset wraps into 0–25 and is sent as a 0–1 fraction; e.g. 27 becomes 2 and is sent
        // as 0.08.
        while (_iceOffset > 25f) {
            _iceOffset -= 25f;
        }

        Shader.SetGlobalFloat ("_iceOffset", _iceOffset / 25f);
    }

    internal void Cleanup () {
        _movables.Clear ();
    }


    void MoveObjects () 
    {      
        Vector3 direction = -transform.forward;        
        float objectSpeed = _loopMan.Engine.CurrentSpeed.y;
        // The step is 1 - (1 - speed/60)^(60·dt). At 60 fps the exponent is 1, so speed 30 moves
        // 0.5 per frame; at 30 fps the same speed moves 0.75 per frame.
        Vector3 posDelta = direction * (1 - Mathf.Pow(1 - (objectSpeed / 60), 60*Time.deltaTime));

        List<MovableObject> objectsOutOfView = new List<MovableObject>();

        for (int i = 0; i < _movables.Count; i++) {
            _movables[i].GetTransform().position += posDelta;

            if (_movables[i].GetTransform().localPosition.z < _movables[i].GetVisibleDistance()) {
                objectsOutOfView.Add(_movables[i]);
            }
        }

        // Removal and callbacks run after the move loop, so handlers such as BlockBuilder's can
        // add new movables without changing the list being walked.
        for (int i = 0; i < objectsOutOfView.Count; i++) {
            _movables.Remove(objectsOutOfView[i]);
            objectsOutOfView[i].HandleOutOfView();
        }
    }
}
