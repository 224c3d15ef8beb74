/*
 * Base class for a menu canvas that is shown and hidden as one unit: its container, optional
 * camera and the root GraphicRaycaster switch on and off together. Awake stretches the canvas to
 * its parent and hides it. When child MenuTweeners exist, it first waits until every one reports
 * IsInitialized, then hides only if Show has not been called in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class CanvasUI : MonoBehaviour
{
    [SerializeField] private Transform _container;
    [SerializeField] protected Camera    _canvasCamera;

    private GraphicRaycaster _graphicsRaycaster;
    public  bool             IsActive => _isActive;
    protected bool             _isActive;
    private   MenuTweener[]    _tweeners;
    
    private void Awake()
    {
        _graphicsRaycaster               = transform.root.GetComponent<GraphicRaycaster>();
        RectTransform canvasRectTransform = GetComponent<RectTransform>();
         // Zero offsets make the RectTransform fill its anchors exactly.
         canvasRectTransform.offsetMax    = canvasRectTransform.offsetMin = Vector2.zero;
        _tweeners = GetComponentsInChildren<MenuTweener>();
        if(_tweeners != null && _tweeners.Length > 0)
        {
             StartCoroutine(HideWhenTweenersComplete());
        }
        else
        {
             Hide();
        }
    }

    private IEnumerator HideWhenTweenersComplete()
    {
        bool allComplete             = false;
        while(!allComplete)
        {
            bool previousTweenerComplete = true;
            // Each pass ANDs the flags in order, so allComplete ends up true only when every
            // tweener is initialized; otherwise the check repeats on the next frame.
            for(int i = 0; i < _tweeners.Length; i++)
            {
                allComplete = _tweeners[i].IsInitialized && previousTweenerComplete;
                previousTweenerComplete = allComplete;
            }
            yield return new WaitForEndOfFrame();
        }

        if(!_isActive)
        {
            Hide();
        }
        yield return 0;
    }

    public virtual void Show()
    {
        _isActive = true;
        // Unity's implicit bool is false for a missing or destroyed component, so canvases without
        // a raycaster or camera still work.
        if(_graphicsRaycaster)
        {
            _graphicsRaycaster.enabled = true;
        }

        _container.gameObject.SetActive(true);

        if(_canvasCamera)
        {
            _canvasCamera.gameObject.SetActive(true);
        }
    }

    public virtual void Hide()
    {
        _isActive = false;
        _container.gameObject.SetActive(false);

        if(_canvasCamera)
        {
            _canvasCamera.gameObject.SetActive(false);
        }
        
        if(_graphicsRaycaster)
        {
            _graphicsRaycaster.enabled = false;
        }
    }

    public int GetSceneIndex() => SceneManager.GetActiveScene().buildIndex;
}
