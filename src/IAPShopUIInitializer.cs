/*
 * Opens the assigned shop half a second after this object starts, using Start as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAPShopUIInitializer : MonoBehaviour
{
    [SerializeField]
    private IAPShopUI IAPShopUI;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(.5f);
        IAPShopUI.Show();
    }
}
