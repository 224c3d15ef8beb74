/*
 * Displays one customization item's model and unlock code, with a share button that sends the code
 * through NativeShare. SetItem builds and colours the model under _modelParent, then moves
 * _modelParent onto the node for the item's type. Clear undoes the text, the listener and the
 * parenting so the entry can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class CodeViewEntry : MonoBehaviour
{
    [SerializeField]
    private Transform _modelParent;
    [SerializeField]
    private Text _codeText;
    [SerializeField]
    private Button _shareButton;

    [Header("Item nodes")]
    [SerializeField]
    private Transform _helmetNode;
    [SerializeField]
    private Transform _helmetAttachmentNode;
    [SerializeField]
    private Transform _eyesNode;
    [SerializeField]
    private Transform _noseNode;
    [SerializeField]
    private Transform _mouthNode;

    private void HandleShareButtonClicked()
    {
        Debug.Log("Share it!");
        Debug.Log(_codeText.text);

        string subject = I2.Loc.ScriptLocalization.Get("customize.share.code");
        string message = _codeText.text;
        NativeShare.ShareFile(subject, message, string.Empty, string.Empty);
    }

    internal void Clear()
    {
        _codeText.text = string.Empty;
        // Pairs with the AddListener in SetItem, so a reused entry shares only once per click.
        _shareButton.onClick.RemoveListener(HandleShareButtonClicked);
        // Brings _modelParent back under this entry, since SetItem may have moved it under one of
        // the item nodes.
        _modelParent.SetParent(transform);
    }

    internal void SetItem(CharacterCustomizationItem pItem, CharacterCustomizationColors pCustomizationColors)
    {
        _shareButton.gameObject.SetActive(false);

        Helpers.SetItemOnNode(pItem, _modelParent);
        Helpers.SetColorOnItem(_modelParent, pCustomizationColors.Colors[pItem.DefaultColorIndex]);
        _codeText.text = pItem.UnlockCode;
        _shareButton.onClick.AddListener(HandleShareButtonClicked);

        // Types not listed here leave _modelParent where it already is.
        switch (pItem.Type)
        {
            case CustomizationType.Helmet:
                _modelParent.SetParent(_helmetNode);
                break;
            case CustomizationType.HelmetAttachment:
                _modelParent.SetParent(_helmetAttachmentNode);
                break;
            case CustomizationType.Eyes:
                _modelParent.SetParent(_eyesNode);
                break;
            case CustomizationType.Nose:
                _modelParent.SetParent(_noseNode);
                break;
            case CustomizationType.Mouth:
                _modelParent.SetParent(_mouthNode);
                break;
        }

        // SetParent keeps the world transform by default, so local scale, rotation and position
        // are reset here to drop offsets left over from the previous parent.
        transform.localScale = Vector3.one;
        _modelParent.localScale = Vector3.one;
        _modelParent.localRotation = Quaternion.identity;

        _modelParent.localPosition = Vector3.zero;
    }
}
