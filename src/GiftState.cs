/*
 * Opens the newest unopened gift when activated: the item is unlocked and played in the loot
 * scene, whose finish highlights it and goes to customization.
 */
using UnityEngine;

public class GiftState : State {
    [SerializeField]
    private GiftScene _lootScene;
    private GameData _gameData;

    public void Init(GameData pData){
        _gameData = pData;
        _lootScene.OnFinished += HandleLootFinished;
    }

    private void HandleLootFinished(CharacterCustomizationItem pItem){
        _gameData.AssetsData.SetHighlightedItem(pItem);
        OnStateComplete(ApplicationState.Customize);
    }

    public override void Activate() {
        var item = _gameData.GiftData.PopLatestUnopenedGift();
        // Unlocking comes before the scene plays, so the item is owned even if the scene never
        // finishes.
        _gameData.AssetsData.UnlockItem(item);
        _lootScene.Play(item);
        base.Activate();
    }
}
