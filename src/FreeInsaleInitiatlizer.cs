/*
 * Opens the assigned FreeInsaleUI half a second after this component starts.
 */
using System.Collections;
using UnityEngine;

public class FreeInsaleInitiatlizer : MonoBehaviour
{
    [SerializeField] private FreeInsaleUI _freeInsaleUI;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        _freeInsaleUI.Show();
    }
}
