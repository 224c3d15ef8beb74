/*
 * Shows the settings UI after a 0.1 second delay.
 */
using UnityEngine;
using System.Collections;

public class SettingsTester : MonoBehaviour
{
	public SettingsUI        _settingsUI;

	private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        _settingsUI.Show();
    }
}
