/*
 * Each Space press restores the gate and sets its level to a counter that starts at 0, then
 * increments the counter.
 */
using UnityEngine;

public class GateTester : MonoBehaviour
{
	public GateBlock Gate;
	private int gateNumber;
	void Start () {
		
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			UpGateNumber ();
		}

	}

	private void UpGateNumber()
	{
		Gate.Restore ();
		Gate.SetLevel (gateNumber);
		gateNumber++;
	}

}
