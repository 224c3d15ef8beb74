using UnityEngine;
using UnityEngine.UI;

/**
 * Developer menu button.
 * This script destroys its GameObject, so it is not visible in release.
 */
public class DeveloperMenuButton : MonoBehaviour
{
	[SerializeField] private DeveloperMenu	_devMenuPrefab;
	[SerializeField] private Button			_button;
	[SerializeField] private Transform		_menuParent;

	void Start ()
	{
		Destroy (gameObject);
	}

	private void HandleClick()
	{
		DeveloperMenu instance = Instantiate(_devMenuPrefab, _menuParent);

		if (instance != null) {
			instance.Show ();
		}
	}
}
