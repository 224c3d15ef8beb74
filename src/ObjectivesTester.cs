/*
 * Space builds an objectives row. The background width drops to zero, and three pooled entries
 * with values 10, 11 and 12 go into the container. After the frame ends, the background tweens to
 * the container's width while the entries scale up one by one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ObjectivesTester : MonoBehaviour
{
	[SerializeField] private SimpleObjectPool	_pool;
	[SerializeField] private RectTransform		_objectivesContainer;
	[SerializeField] private RectTransform		_background;
	[SerializeField] private Block				_block;
	private int 								amount = 3;

	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			StartCoroutine (AddBlocks ());
		}

	}

	private IEnumerator AddBlocks()
	{
		// Resets the width to zero so the tween below grows it from nothing; the height is kept.
		_background.sizeDelta = new Vector2 (0, _background.sizeDelta.y);
		List<ObjectiveEntryUI> entries = new List<ObjectiveEntryUI> ();

		for (int i = 0; i < amount; i++) {
			GameObject entryObject = _pool.GetObject ();
			ObjectiveEntryUI entryUI = entryObject.GetComponent<ObjectiveEntryUI> ();
			entryUI.SetObjective (_block, i + 10, null);
			entryUI.transform.SetParent (_objectivesContainer);
			entries.Add (entryUI);
		}

		yield return new WaitForEndOfFrame ();

		// Only the width follows the container; the height stays as it is.
		Vector2 backgroundSize = new Vector2 (_objectivesContainer.sizeDelta.x, _background.sizeDelta.y);
		LeanTween.size (_background, backgroundSize, .2f);

		foreach (ObjectiveEntryUI entry in entries) {
			// Entries appear 0.2 s apart, so three take about 0.6 s.
			yield return new WaitForSeconds (.2f);
			entry.ScaleUp ();
		}

	}
}
