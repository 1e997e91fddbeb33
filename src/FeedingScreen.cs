/*
 * Lists food and bonus food items, moves the main camera to the character's feeding view, and
 * centres the list on an item passed in the screen state. Every frame it compares the character's
 * Food with the previous frame to notice feeding. On leaving, it plays a feeding outro only if the
 * character was fed and is not full. It then returns the camera and resets the eating state.
 */
using WelteTix;
using UnityEngine;
using System.Collections.Generic;

public class FeedingScreen : ScreenBase 
{
    public ItemList itemList;
    private float foodLastFrame;
    private bool hasBeenFed = false;
    private bool hasSetCamera = false;
   
	public override void OnPreTransitionIn()
    {
        base.OnPreTransitionIn();

        // The camera move is put off while an extreme movement plays; OnTransitionInComplete makes
        // it then if it was skipped.
        hasSetCamera = false;
        if (!GameModule.CurrentCharacter.IsPlayingExtremeMovement())
        {
            hasSetCamera = true;
            Camera.main.GetComponent<ParralaxCameraEffect>().SetNewPosition(GameModule.CurrentCharacter.feedingCamera.transform, true );
        }
    }

    public override void OnTransitionIn()
    {
        base.OnTransitionIn();

        hasBeenFed = false;
        // Baseline for UpdateFoodStatus, so Food already held on entry does not count as feeding.
        foodLastFrame = GameModule.CurrentCharacter.Food;

        GameModule.CurrentCharacter.ResetLastSpecialAnimationFoodID();
        var itemTypes = new List<BaseItem.ItemType>()
        {
            BaseItem.ItemType.Food,
            BaseItem.ItemType.BonusFood            
        };

        SetItemList(itemTypes, false);
    }

    public override void OnTransitionInComplete()
    {
        base.OnTransitionInComplete();

        if (!hasSetCamera)
        {
            Camera.main.GetComponent<ParralaxCameraEffect>().SetNewPosition(GameModule.CurrentCharacter.feedingCamera.transform, true);
            hasSetCamera = true;
        }

        CentreOnItem(screenState.data);
    }

    /// <summary>
    /// An id of 0 means no item: nothing is centred and the selection is set to -1. Pulsing is
    /// switched on either way.
    /// </summary>
    public void CentreOnItem(int itemID)
    {
        itemList.pulseSelected = true;
        if (itemID != 0)
        {
            itemList.CentreOnItem(itemID);
            itemList.idOfSelected = itemID;
        }
        else
        {
            itemList.idOfSelected = -1;
        }
    }

    protected override void Update()
    {
        base.Update();

        UpdateFoodStatus();
    }

	public override void OnTransitionOut()
	{
        // One last check catches food gained since the last Update before the outro is decided.
        UpdateFoodStatus();
        if(hasBeenFed && !GameModule.CurrentCharacter.IsFull)
        {
            GameModule.CurrentCharacter.TriggerAction(Actions.Feeding_Outro, null);
        }

		base.OnTransitionOut();

        Camera.main.GetComponent<ParralaxCameraEffect>().SetNewPosition(GameModule.CurrentCharacter.normalCamera.transform, true);

        GameModule.CurrentCharacter.IsEating = false;
        GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().ForceIdleState(false);
    }

    private void UpdateFoodStatus()
    {
        // Any rise, e.g. 40 to 55, marks the character fed; a later fall does not clear the flag.
        if (GameModule.CurrentCharacter.Food > foodLastFrame)
        {
            hasBeenFed = true;
        }

        foodLastFrame = GameModule.CurrentCharacter.Food;
    }

    private void SetItemList(List<BaseItem.ItemType> itemTypes, bool currentCharacterOnly)
    {
        DebugLog.Info( "OpenGameItemList", DebugType.UI );

        itemList.itemTypes = itemTypes;
        itemList.currentCharacterOnly = currentCharacterOnly;
        itemList.AddItems();
    }

    protected override void OnBackButtonPressed()
    {
        ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
    }
}
