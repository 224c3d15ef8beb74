/*
 * One cell in the saved-sets list. Awake wires the buttons and creates a visual under _visualNode
 * at the node's origin, on this entry's layer. SetSet fills that visual from a set and scales it
 * by the helmet's MenuScale. Edit mode shows the delete button, hides the selection marker and
 * blocks normal clicks, so there only OnDeleteClicked fires. ScaleUp pops the cell in, Highlight
 * pulses it, and StopHighlight cancels tweens and restores full size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetViewEntry : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private GameObject _selectionMarker;
    [SerializeField]
    private Button _deleteButton;
    [SerializeField]
    private Image _lockedIcon;

	[SerializeField]
	private SelletecVisual _visualPrefab;

	[SerializeField]
	private Transform _visualNode;

	public Action<SetViewEntry> OnClickedEntry;
    public Action<SetViewEntry> OnDeleteClicked;

    private CharacterCustomizationSet _currentSet;

	private SelletecVisual _selletecVisual;

    private bool _isEditMode;

    private int _setIndex;

    public CharacterCustomizationSet CurrentSet
    {
        get { return _currentSet; }
    }

    public int SetIndex
    {
        get { return _setIndex; }
    }

    private void Awake()
    {
        _button.onClick.AddListener(HandleClick);
        _deleteButton.onClick.AddListener(HandleDeleteClicked);

        SetupVisualPrefab();

    }

    private void HandleDeleteClicked()
    {
        if (OnDeleteClicked != null)
            OnDeleteClicked.Invoke(this);
    }

    private void SetupVisualPrefab()
    {

		// The visual is created once per entry and reused each time the pooled cell receives a new
		// set.
		_selletecVisual = Instantiate(_visualPrefab, _visualNode);
				
		_selletecVisual.transform.localScale = Vector3.one;
		_selletecVisual.transform.localPosition = Vector3.zero;
		_selletecVisual.transform.localRotation = Quaternion.identity;
				
		_selletecVisual.gameObject.SetLayer(gameObject.layer, true);
	}

    internal void SetEditMode(bool pIsEditMode)
    {
        // Stopping any highlight first means a mode switch always leaves the cell at full size.
        StopHighlight();

        _isEditMode = pIsEditMode;

        _deleteButton.gameObject.SetActive(_isEditMode);
        if (_isEditMode)
        {
            _selectionMarker.SetActive(false);
        }
    }

    private void HandleClick()
    {
        if (_currentSet != null && !_isEditMode)
        {
            if (OnClickedEntry != null)
                OnClickedEntry.Invoke(this);
        }
    }

    public void SetSet(CharacterCustomizationSet pSet, int pIndex, bool pIsEditMode, AssetsData pAssetsData)
    {
        _currentSet = pSet;

        // The delete button is hidden here, and SetEditMode shows it again when pIsEditMode is
        // true.
        _deleteButton.gameObject.SetActive(false);
        _lockedIcon.gameObject.SetActive(false);
        _setIndex = pIndex;

        SetEditMode(pIsEditMode);

		_selletecVisual.gameObject.SetActive(true);
		_selletecVisual.Set(pSet);
		// GetHelmet's result is used without a check, so the set's HelmetId must resolve to a
		// helmet.
		var helmet = pAssetsData.GetHelmet(pSet.HelmetId);
		_selletecVisual.transform.localScale = Vector3.one * helmet.MenuScale;
	}

    /// <summary>
    /// Empty slots keep their index but clear the set, so HandleClick ignores them.
    /// </summary>
    public void SetEmpty(int pIndex)
    {
        _selletecVisual.gameObject.SetActive(false);
        _setIndex = pIndex;

        _currentSet = null;

        _deleteButton.gameObject.SetActive(false);
        _lockedIcon.gameObject.SetActive(true);
        _selectionMarker.SetActive(false);
    }

    internal void SetSelected(bool isActive)
    {
        // In edit mode the marker stays hidden, even for the active set.
        _selectionMarker.SetActive(isActive && !_isEditMode);
    }

    public void ScaleUp()
    {
		transform.localScale = Vector3.zero;
		LeanTween.cancel (gameObject);
		// The random duration of 0.1 to 0.35 seconds staggers the cells, so they don't all pop in
		// at the same moment.
		LeanTween.scale (gameObject, Vector3.one, UnityEngine.Random.Range (0.1f, 0.35f)).setEase (LeanTweenType.easeOutBack);
    }

    public CharacterCustomizationSet GetSet()
    {
        return _currentSet;
    }

    public void Highlight()
    {
        transform.localScale = Vector3.one;
        // Pulses between full size and 1.1 scale in 0.5 second legs, for eight ping-pong loops.
        LeanTween.scale(gameObject, Vector3.one * 1.1f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong(8);
    }

    private void StopHighlight()
    {
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
    }
}
