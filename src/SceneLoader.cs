using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    private List<string> _uiScenes;
    [SerializeField]
    private string _premiumPopupScene;
    [SerializeField]
    private string _freeInsalePopupScene;

    public Action OnAllScenesLoaded;

    private List<PaymentModel> _sceneExceptions = new List<PaymentModel>();

    public List<PaymentModel> GetSceneExceptions
    {
        get { return _sceneExceptions; }
    }

    public void AddSceneExceptionsFromPaymentModel(PaymentModel pPaymentModel)
    {
        if (pPaymentModel == PaymentModel.Premium)
        {
            AddSceneException(PaymentModel.Premium);
            AddSceneException(PaymentModel.FreeInsale);
        }
        else if (pPaymentModel == PaymentModel.Ads)
        {
            AddSceneException(PaymentModel.FreeInsale);
        }
    }

    private void AddSceneException(PaymentModel pPaymentModel)
    {
        if (!_sceneExceptions.Contains(pPaymentModel))
        {
            _sceneExceptions.Add(pPaymentModel);
        }
    }

    public void LoadUIScenes()
    {
        List<string> scenes = new List<string>(_uiScenes);
        if (!_sceneExceptions.Contains(PaymentModel.Premium))
        {
            scenes.Add(_premiumPopupScene);
        }
        if (!_sceneExceptions.Contains(PaymentModel.FreeInsale))
        {
            scenes.Add(_freeInsalePopupScene);
        }
        StartCoroutine(LoadScenes(scenes));
    }

    private IEnumerator LoadScenes(List<string> pScenes)
    {
        List<AsyncOperation> operations = new List<AsyncOperation>();
        foreach (string scene in pScenes)
        {
            operations.Add(SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive));
        }
        foreach (AsyncOperation operation in operations)
        {
            while (operation != null && !operation.isDone)
            {
                yield return null;
            }
        }
        Debug.Log("All UI scenes loaded");
        if (OnAllScenesLoaded != null)
        {
            OnAllScenesLoaded();
        }
    }
}
