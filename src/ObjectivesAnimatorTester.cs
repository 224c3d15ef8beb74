/*
 * Tester for the objectives animation and the game data counter. Start shows the UI and counts up
 * once. Each Space shows the current level's objectives and counts up again by the increment.
 */
using UnityEngine;

public class ObjectivesAnimatorTester : MonoBehaviour
{
	[SerializeField] private LevelConfigScriptableObject	_objectiveConfig;
	[SerializeField] private ObjectivesAnimator				_objectivesAnimator;
	[SerializeField] private GameDataUI						_gameDataUI;
	[SerializeField] private Camera							_camera;
	[SerializeField] private float							_duration;
	public int												CurrentValue;
	public int												CurrentLevel = 1;
	public int												increment = 5;

	private void Start ()
	{
		_gameDataUI.Show ();

		// Depth-only clearing draws this camera over whatever the other cameras have rendered.
		_camera.clearFlags = CameraClearFlags.Depth;
		// With an increment of 5, the counter targets 5 at start, then 10 and 15 on later presses.
		CurrentValue += increment;
		_gameDataUI.TestCountTo (CurrentValue, _duration);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			
			ShowObjectives ();
			CurrentValue += increment;
			_gameDataUI.TestCountTo (CurrentValue, _duration);
		}
	}

	private void ShowObjectives ()
	{
		LevelConfig level = _objectiveConfig.GetLevelConfig (CurrentLevel);
		_objectivesAnimator.Show (level.Objectives, null);
	}
}
