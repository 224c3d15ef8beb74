/*
 * A gate block shows the upcoming level number using digit objects borrowed from garage slots, or
 * else an endless or boss sign, and it hides its gate for level 0. SetLevel picks what is shown,
 * and Restore parks the digits back before the block is pooled again.
 */
using System.Collections.Generic;
using UnityEngine;

public class GateBlock : Block
{

	[SerializeField]
	Transform _leftLocator;
	[SerializeField]
	Transform _rightLocator;
	[SerializeField]
	Transform _centerLocator;
	[SerializeField]
	Transform _leftGarage;
	[SerializeField]
	Transform _rightGarage;
	[SerializeField]
	List<Transform> _leftNumbers;
	[SerializeField]
	List<Transform> _rightNumbers;
	[SerializeField]
	GameObject _gate;
	[SerializeField]
	Transform _endlessSign;
    [SerializeField]
    Transform _bossSign;

    Transform currentLeft;
	Transform currentRight;

    bool _playSound = true;

    internal void SetLevel (int pCurrentLevel) {

		_endlessSign.gameObject.SetActive (false);
        _bossSign.gameObject.SetActive(false);
        // Level 0 gates are hidden and also silent in all three collision reactions.
        _playSound = !(pCurrentLevel == 0);

		if (pCurrentLevel == 0) {
			_gate.SetActive (false);
			return;
		}

		_gate.SetActive (true);

		// Above 99, only an error is logged, and no digits or sign are shown.
		if (pCurrentLevel > 99) {
			Debug.LogError ("Level too high to write on gate." + pCurrentLevel);
			pCurrentLevel = 0;
		} else if (pCurrentLevel == -1) {
			_endlessSign.gameObject.SetActive (true);
		} else if (pCurrentLevel == -2) {
			_bossSign.gameObject.SetActive (true);
		} else {
			// Digits index the number lists directly, so each list needs entries for 0–9. For
			// example, 7 centers _rightNumbers[7], while 47 puts _leftNumbers[4] on the left
			// locator and _rightNumbers[7] on the right.
			if (pCurrentLevel < 10) {
				currentRight = _rightNumbers [pCurrentLevel];
				PositionTransform (currentRight, _centerLocator);
			} else {
				int left = int.Parse (pCurrentLevel.ToString ().Substring (0, 1));
				int right = int.Parse (pCurrentLevel.ToString ().Substring (1, 1));
				currentLeft = _leftNumbers [left];
				PositionTransform (currentLeft, _leftLocator);

				currentRight = _rightNumbers [right];
				PositionTransform (currentRight, _rightLocator);
			}
		}


	}

	protected override void HandleFrontCollision () {
        _frontCollideReaction.React(_playSound);
	}
	protected override void HandleSideCollision () {
        _sideCollideReaction.React(_playSound);
    }
	protected override void RemoteTrigger () {
        _passThroughReaction.React(_playSound);
    }
    

    void PositionTransform (Transform pNumberTransform, Transform pParent) {
		pNumberTransform.transform.SetParent (pParent);
		pNumberTransform.transform.localPosition = Vector3.zero;
		pNumberTransform.transform.localScale = Vector3.one;
		pNumberTransform.transform.localRotation = Quaternion.identity;
	}

	public override void Restore () {
		
		// Digits stay parented under the locators until this runs, so a reused gate starts its
		// next SetLevel with the digits back in the garages.
		if (currentLeft != null)
			PositionTransform (currentLeft, _leftGarage);
		if (currentRight != null)
			PositionTransform (currentRight, _rightGarage);

		base.Restore ();
	}
}
