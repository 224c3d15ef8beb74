/*
 * Finds every CanvasUI once the scene loader reports that all scenes are loaded, shows the ones
 * listed for start and raises OnAllUILoaded. Later lookups find a UI by its GameObject name and
 * take the first match. Lookups need that load to have run, because the list is unset until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasUIManager : MonoBehaviour
{
    private List<CanvasUI> _canvasUIs;
    [SerializeField] private List<string> _visibleOnStart;
    [SerializeField] private SceneLoader  _sceneLoader;
    public static            CanvasUIManager Instance => _instance;
    public                   Action          OnAllUILoaded;

    #region Singleton

    private static CanvasUIManager _instance = null;

    #endregion

    private CanvasUI _currentUI;

    private void Start()
    {
        _instance = this;
        _sceneLoader.OnAllScenesLoaded += LoadUIs;
    }

    internal CanvasUI GetUI(string pUIName)
    {
        var ui = _canvasUIs.Find(obj => obj.name == pUIName);
        if(ui == null)
        {
	        Debug.LogError($"Found no UI with name {pUIName}");
        }
        return ui;
    }
    private void LoadUIs()
    {
        // FindObjectsOfType returns only active objects; hidden CanvasUIs still count, because
        // Hide turns off their container, not their own object.
        _canvasUIs = FindObjectsOfType<CanvasUI>().ToList();
        foreach (var name in _visibleOnStart)
        {
            ShowUI(name);
        }
        OnAllUILoaded?.Invoke();
    }

    public CanvasUI ShowUI(string pUIName)
    {
        var ui = _canvasUIs.Find(obj => obj.name == pUIName);
        if (ui == null)
        {
            Debug.Log($"No such ui found: {pUIName}");
            // An unknown name leaves the current UI unchanged and returns it.
            return _currentUI;
        }

        _currentUI = ui;
        _currentUI.Show();
        return _currentUI;
    }

    public void HideUI(string pMenu)
    {
        var ui = _canvasUIs.Find(obj => obj.name == pMenu);
        ui.Hide();
    }
}
