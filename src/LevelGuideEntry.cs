/*
 * Sets up one row of the level guide. Depending on whether the level has been reached and whether
 * the row is a boss, it colors and shows a large level number, a level block sprite with a small
 * number, or a skull.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGuideEntry : MonoBehaviour 
{
    [Header("Text settings")]
    [SerializeField]
    private Color _completedTextColor;

    [SerializeField]
    private Color _notCompletedTextColor;

    [Header("Image settings")]
    [SerializeField]
    private Color _notCompletedImageColor;

    [SerializeField]
    private Text _levelTextSmall;

    [SerializeField]
    private Text _levelTextLarge;

    [SerializeField]
    private Image _skullImage;

    [SerializeField]
    private Image _levelBlockImage;

    public void SetLevelConfig(LevelConfig pConf, int pCurrentLevel, bool pShowAsBoss, bool pHasStartedBoss)
    {
        // A level counts as completed when its number is at most pCurrentLevel, so the current
        // level shows in completed colors.
        bool isCompletedLevel = pConf.Level <= pCurrentLevel;
        // The skull on the current boss level is white only once the boss has been started, and a
        // later boss is dimmed. An earlier boss keeps the color the skull already had.
        if(pShowAsBoss)
        {
            if(pConf.Level == pCurrentLevel)
            {
                _skullImage.color = pHasStartedBoss ? Color.white : _notCompletedImageColor;
            }
            else if(pCurrentLevel < pConf.Level)
            {
                _skullImage.color = _notCompletedImageColor;
            }
        }
        _levelTextLarge.color = isCompletedLevel ? _completedTextColor : _notCompletedTextColor;
        _levelBlockImage.color = isCompletedLevel ? Color.white : _notCompletedImageColor;

        _levelTextSmall.color = isCompletedLevel ? _completedTextColor : _notCompletedTextColor;
        _levelTextSmall.text = pConf.Level.ToString();
        _levelTextLarge.text = pConf.Level.ToString();
        bool hasSprite = pConf.LevelBlockSprite != null;

        // Boss rows show only the skull. Other rows show the block image and small number when a
        // sprite exists, and otherwise the large number.
        _levelTextLarge.gameObject.SetActive(!hasSprite && !pShowAsBoss);
        _levelTextSmall.gameObject.SetActive(hasSprite && !pShowAsBoss);
        _levelBlockImage.gameObject.SetActive(hasSprite && !pShowAsBoss);
        if(hasSprite)
        {
            _levelBlockImage.sprite = pConf.LevelBlockSprite;
        }

        _skullImage.gameObject.SetActive(pShowAsBoss);
    }
}
