using UnityEngine;
using DG.Tweening;

public class GameItemButton : MonoBehaviour
{
    public GameItem gameItem = null;
    public UILabel usesRemainingLabel = null;
    public SpriteOrTextureController iconSprite;
    public bool IsDragging = false;
    public UISprite NumItemsBackground;

    //Root item for Tutorial "Sign Posting" feature
    public GameObject signPosting; //A child of the ItemButton, set in prefab. UISprite is part of the same object.


    [HideInInspector]
    public bool blockScaleUpdate = false;


    public bool flyIntoMouth;


    private UIScrollView scrollView;
    public UIScrollView ScrollView
    {
        get
        {
            if (scrollView == null)
            {
                scrollView = NGUITools.FindInParents<UIScrollView>(this.gameObject);
            }
            return scrollView;
        }
    }



    private float minScale = 1f;
    private Vector3 scale = Vector3.one;

    public void SetGameItem(GameItem item, int usesRemaining)
    {
        gameItem = item;
        if (gameItem.baseItem.iconAtlas != null)
        {
            iconSprite.SetSprite(gameItem.baseItem.iconName, gameItem.baseItem.iconAtlas);
        }
        else
        {
            iconSprite.Texture = gameItem.baseItem.iconTexture;
        }
        NGUITools.SetActive(usesRemainingLabel.transform.parent.gameObject, item.IsConsumable);
        if (item.IsConsumable)
        {
            usesRemainingLabel.text = usesRemaining.ToString();
        }


        // TUTORIAL MINIGAME (i.e. Sign Posting) logic (if this game item is participating in tutorial, add the sign over its head in the item list)
        // - if the game item starts a supported minigame
        // - and has NEVER been used before
        if (item.baseItem.actions.Count > 0 && 
            Player.IsMiniGameAction(item.baseItem.actions[0]) &&
            Player.Instance.GetNumTimesItemUsed(item.baseItem.id16) == 0)
        {
            signPosting.SetActive(true);
            signPosting.GetComponent<UISprite>().enabled = true;
            signPosting.GetComponent<TweenScale>().enabled = true;
        }
        else
        {
            //Disable the sign posting notification
            signPosting.SetActive(false);
        }


    }

    private void Update()
    {
        UpdateButton();
    }

    public void UpdateButton()
    {
        float scaleValue = 1f; //max scale
        float labelAlpha = 0f; // default state to 0 (to isolate highlighted only)

        // Items shrink as they move from the scroll view centre; at 600 units or more f is 0, but
        // minScale 1 clamps the scale back to 1.
        if (!IsDragging && ScrollView != null)
        {
            float posX = ScrollView.transform.localPosition.x + transform.localPosition.x;
            float f = 1f - Mathf.Clamp01(Mathf.Abs(posX / 600f));

            // isolating the highlighted
            labelAlpha = 1f; //max label alpha

            //remove the oversizing
            scaleValue = Mathf.Clamp(f, minScale, 1f);
        }

        NumItemsBackground.alpha = labelAlpha;

        if(!blockScaleUpdate)
        {
            scale.x = scaleValue;
            scale.y = scaleValue;
            iconSprite.transform.localScale = scale;
        }

        if (NumItemsBackground.alpha > 0f && IsDragging)
        {
            labelAlpha = 0f; // default state (to isolate highlighted only)
        }
    }
    private ItemList itemListChached;
    /// <summary>
    /// Found from the parents on first use and cached.
    /// </summary>
    public ItemList ItemList
    {
        get
        {
            if (itemListChached == null)
            {
                itemListChached = NGUITools.FindInParents<ItemList>(this.gameObject);
            }
            return itemListChached;
        }
    }

    public void OnClick()
    {
        // Items cannot be used during a tutorial.
        if(TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
        {
            return; //Ignore if the player is in a tutorial that's not started, to prevent any user error if they would use the item before hand.
        }

        // CanUseItem is checked before UseItem, since using can change whether the item can still
        // be used.
        if (flyIntoMouth && gameItem.CanUseItem())
        {
            FlyIntoMouth();
        }
            
        gameItem.UseItem();
    }

    public void FlyIntoMouth()
    {
        //Copy the Sprite
        var clone = NGUITools.AddChild(ScreenManager.Instance.DragDropPanel, iconSprite.gameObject);
        UISprite sprite = clone.GetComponentInChildren<UISprite>(true);
        var spriteOrTexture = clone.GetComponentInChildren<SpriteOrTextureController>();
        spriteOrTexture.SetSprite(sprite.spriteName, sprite.atlas);

        //Summon it in our hand
        clone.transform.position = transform.position;
        clone.transform.rotation = transform.rotation;
        clone.transform.localScale = transform.localScale * 1.3f;


        // The mouth position moves from the main camera into the UI camera's world space through
        // viewport space so the clone flies on the UI layer.
        Vector3 mouthPos = Camera.main.WorldToViewportPoint(GameModule.CurrentCharacter.ModelEventHandler.MouthNode.transform.position);
        mouthPos = UICamera.mainCamera.ViewportToWorldPoint(mouthPos);
        mouthPos.z = 0;

        //Fly it into the mouth
        clone.transform.DOScale(transform.localScale, 0.5f);
        // The clone is destroyed at the end of the tween, leaving nothing behind in the drag
        // panel.
        clone.transform.DOMove(mouthPos, 0.5f).OnComplete(() =>
        {
            Destroy(clone);            
        });
    }
}
