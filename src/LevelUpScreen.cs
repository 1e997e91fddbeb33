/*
 * Presents level-up rewards one step per tap: each unlocked item first, then each reward item,
 * then a single gem reward, then the character screen. Rewards for the player's current level are
 * set up on every transition in, and the first step is shown straight away. On disable it restores
 * gifted unlock items and tells listeners that the screen was left.
 */
using UnityEngine;

public class LevelUpScreen : ScreenBase
{
    public UILabel LevelLabel;
    public UISprite ItemIcon;
    public UILabel ItemLabel;
    public GameObject WonBlock;
    public GameObject UnlockBlock;
    public UILabel RewardCountLabel;
    public UILabel GemsLabel;
    public UISprite RewardItem;
    public UIGrid RewardGrid;
    public UIWidget ItemCell;
    public UIWidget GemsCell;

    private int currentUnlockedItemIndex;
    private int currentRewardItemIndex;
    private int playAudioCount;

    /// <summary>
    /// True once the gem step has been shown; it starts true when there are no rewards, so that
    /// step is skipped.
    /// </summary>
    private bool RewardGiven;

    public UIWidget ScreenWidget;

    private void Start()
    {
    }

    protected override void OnBackButtonPressed()
    {
        // Back acts like a tap and advances to the next step.
        OnClick();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void OnDisable()
    {
        // Gifted unlock items are restored only if a player instance still exists.
        if(Player.Instance)
            Player.Instance.RestoreGiftedUnlockItems();

        MessageManager.SendToListeners(new Message(gameObject, MessageID.ExitLevelUpScreen));
    }

    public override void OnTransitionIn()
    {
        // Rewards are prepared on every transition in, so each visit shows the rewards for the
        // current level.
        SetupLevelUpScreen();

        base.OnTransitionIn();
    }

    private void SetupLevelUpScreen()
    {
        LevelUpRewards.SetupRewards(Player.Instance.Level);

        RewardGiven = LevelUpRewards.HasNoRewards;

        GemsLabel.text = "" + LevelUpRewards.gems;

        currentUnlockedItemIndex = 0;
        currentRewardItemIndex = 0;
        playAudioCount = 0;

        // Shows the first step at once, which is why the indices and audio count are reset just
        // above.
        OnClick();

        LevelLabel.text = "" + Player.Instance.Level;
    }

    private void ShowCurrencyReward()
    {
        PlayShowItemAudio();

        NGUITools.SetActive(WonBlock, true);

        NGUITools.SetActive(ItemCell.gameObject, false);
        NGUITools.SetActive(UnlockBlock, false);
        NGUITools.SetActive(GemsCell.gameObject, true);

        RewardGrid.Reposition();
    }

    private void SetItemReward(int index)
    {
        NGUITools.SetActive(GemsCell.gameObject, false);
        NGUITools.SetActive(ItemCell.gameObject, true);

        NGUITools.SetActive(WonBlock, true);
        NGUITools.SetActive(UnlockBlock, false);

        if (index < LevelUpRewards.rewardItems.Count)
        {
            PlayShowItemAudio();

			LevelUpData.RewardItem loot = LevelUpRewards.rewardItems[index];

            NGUITools.SetActive(WonBlock, true);
            NGUITools.SetActive(UnlockBlock, false);
            NGUITools.SetActive(ItemCell.gameObject, true);
            NGUITools.SetActive(RewardCountLabel.gameObject, true);
            if (loot.baseItem != null)
            {
                string name = loot.baseItem.NameAlt;
                // A count above 1 is appended, so 3 gives "Name x3".
                if (loot.numItems > 1)
                {
                    name += " x" + loot.numItems;
                }
                RewardCountLabel.text = name;
                RewardItem.atlas = loot.baseItem.iconAtlas;
                RewardItem.spriteName = loot.baseItem.iconName;


            }
        }
        else
        {
            // An index past the end of the reward list hides the item cell.
            NGUITools.SetActive(ItemCell.gameObject, false);
        }

        RewardGrid.Reposition();
    }

    public void OnClick()
    {
        // Unlocked items advance their index inside ShowUnlockedItems; reward items advance theirs
        // here.
        if (currentUnlockedItemIndex < LevelUpRewards.unlockedItems.Count && LevelUpRewards.unlockedItems.Count > 0)
        {
            ShowUnlockedItems(currentUnlockedItemIndex);
        }
        else if (currentRewardItemIndex < LevelUpRewards.rewardItems.Count && LevelUpRewards.rewardItems.Count > 0)
        {
            SetItemReward(currentRewardItemIndex);
            currentRewardItemIndex++;
        }
        else
        {
            // After the gem step, the next tap leaves for the character screen.
            if (RewardGiven)
            {
                ScreenManager.Instance.SetCharacterScreen();
            }
            else
            {
                ShowCurrencyReward();
                RewardGiven = true;
            }
        }
    }

    private void ShowUnlockedItems(int itemIndex)
    {
        if(itemIndex >= LevelUpRewards.unlockedItems.Count)
            return;

        PlayShowItemAudio();

        NGUITools.SetActive(WonBlock, false);
        NGUITools.SetActive(UnlockBlock, true);

        BaseItem item = LevelUpRewards.unlockedItems[itemIndex];

        ItemIcon.atlas = item.iconAtlas;
        ItemIcon.spriteName = item.iconName;
        ItemLabel.text = item.NameAlt;

        currentUnlockedItemIndex++;
    }

    private void OnTweenComplete()
    {
        ScreenManager.Instance.SetCharacterScreen();
    }
    
    private void PlayShowItemAudio()
    {

        if (playAudioCount > 0)
        {
        }
        // Counts item displays; reset to 0 on each setup.
        playAudioCount++;
    }
}
