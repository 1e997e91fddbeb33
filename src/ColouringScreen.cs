/*
 * Drives a colouring page with two stacked paint canvases: a main canvas painted with a
 * colour-tinted pencil, ink or fill brush, and a sticker canvas stamped with textures picked from
 * a stamps list. On entry it fills the paint and stamp item lists and binds the chosen page's
 * config to the main canvas. It binds a renamed runtime copy of that config to the sticker canvas,
 * then starts in pencil mode. The brush mode decides which canvas is visible, which list panel
 * slides in and which canvas Undo and ClearCanvas act on. Saving waits for Android storage
 * permission, then composites both canvases and the page outline into a JPG for the gallery.
 */
using WelteTix;
using PaintCraft.Canvas.Configs;
using PaintCraft.Controllers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ColouringScreen : ScreenBase
{
    /// <summary>
    /// Paint items set the main brush colour from their onUseCustom2; stamp items set the sticker
    /// brush texture.
    /// </summary>
    public ItemList coloursList;
    public ItemList stampsList;

    /// <summary>
    /// Brush assets that SetBrushMode swaps into the line configs; pencil is drawn at 0.15 scale,
    /// ink and fill at full scale.
    /// </summary>
    public PaintCraft.Tools.Brush inkBrush;
    public PaintCraft.Tools.Brush fillBrush;
    public PaintCraft.Tools.Brush stickerBrush;
    public PaintCraft.Tools.Brush pencilBrush;
    /// <summary>
    /// Its normal sprite shows the current painting mode, and brushColour is tinted with the
    /// current paint colour.
    /// </summary>
    public UIButton brushButton;
    public UISprite brushColour;

    public UIButton paletteButton;
    public GameObject mainCanvasRoot;
    public GameObject stickerCanvasRoot;
    public Material blitMaterial;
    public Material clearTransparentMaterial;

    /// <summary>
    /// Found in Awake among the children of the matching canvas root; the main and sticker canvases
    /// each have their own controller and line config.
    /// </summary>
    private CanvasController mainCanvasController;
    private CanvasController stickerCanvasController;
    private PaintCraft.Tools.LineConfig mainLineConfig;
    private PaintCraft.Tools.LineConfig stickerLineConfig;

    /// <summary>
    /// Tweens on the list panels; SetBrushMode plays one forward and the other in reverse, so the
    /// two panels swap.
    /// </summary>
    private UITweener paletteTween;
    private UITweener stampsTween;

    private enum EBrushMode
    {
        None = 0,
        Pencil,
        Ink,
        Fill,
        Sticker
    }

    /// <summary>
    /// Reset to None on every visit so the first SetBrushMode call is not skipped by its same-mode
    /// check.
    /// </summary>
    private EBrushMode brushMode;
    /// <summary>
    /// Mode to return to when leaving sticker mode, and the mode whose icon the brush button keeps
    /// showing while stickers are active.
    /// </summary>
    private EBrushMode brushBeforeStamp;

    /// <summary>
    /// Runtime copy of the page config used by the sticker canvas; this screen destroys it when
    /// replacing it or when the screen is destroyed.
    /// </summary>
    private ColoringPageConfig stickerPageConfig;

    public override void Awake()
    {
        base.Awake();

        mainCanvasController = mainCanvasRoot.GetComponentInChildren<CanvasController>();
        stickerCanvasController = stickerCanvasRoot.GetComponentInChildren<CanvasController>();
        mainLineConfig = mainCanvasRoot.GetComponentInChildren<PaintCraft.Tools.LineConfig>();
        stickerLineConfig = stickerCanvasRoot.GetComponentInChildren<PaintCraft.Tools.LineConfig>();

        paletteTween = coloursList.GetComponentInParent<UITweener>();
        stampsTween = stampsList.GetComponentInParent<UITweener>();
    }

    void Start()
    {
        // Item taps arrive as GameItemObjectUsed messages handled by GameItemUsed; OnDestroy
        // unregisters every listener on this object.
        MessageManager.RegisterListener(new Listener(MessageID.GameItemObjectUsed, gameObject, "GameItemUsed"));
    }

    void OnDestroy()
    {
        MessageManager.UnregisterListeners(gameObject);

        if (stickerPageConfig != null)
        {
            Destroy(stickerPageConfig);
            stickerPageConfig = null;
        }
    }

    public override void OnPreTransitionIn()
    {
        base.OnPreTransitionIn();
    }

    public override void OnTransitionIn()
    {
        base.OnTransitionIn();

        List<BaseItem.ItemType> itemTypes = new List<BaseItem.ItemType>()
        {
            BaseItem.ItemType.Paints
        };
        SetItemList(coloursList, itemTypes, false);

        // An idOfSelected of 0 means nothing is picked yet, so the first paint button becomes the
        // default colour and selection; an empty list leaves both unchanged.
        if (coloursList.idOfSelected == 0)
        {
            var buttons = coloursList.GetAllGameItemButtons();
            if (buttons.Length > 0)
            {
                SetColour(buttons[0].gameItem.baseItem.onUseCustom2);
                coloursList.idOfSelected = buttons[0].gameItem.baseItem.id16;
            }
        }

        itemTypes = new List<BaseItem.ItemType>()
        {
            BaseItem.ItemType.Stamps
        };
        SetItemList(stampsList, itemTypes, false);

        if (stampsList.idOfSelected == 0)
        {
            var buttons = stampsList.GetAllGameItemButtons();
            if (buttons.Length > 0)
            {
                stickerLineConfig.Texture = buttons[0].iconSprite.Texture;
                stampsList.idOfSelected = buttons[0].gameItem.baseItem.id16;
            }
        }

        // Both roots are switched on here; the None reset makes the Pencil call in
        // OnTransitionInComplete apply in full, and that call hides the sticker root again.
        brushMode = EBrushMode.None;
        stickerCanvasRoot.SetActive(true);
        mainCanvasRoot.SetActive(true);

        // screenState.data holds the id of the chosen page item; if no item matches, both canvases
        // keep their previous page configs.
        var item = GameItemDatabase.FindByID(screenState.data);
        if (item != null)
        {
            if (stickerPageConfig != null)
            {
                Destroy(stickerPageConfig);
                stickerPageConfig = null;
            }

            mainCanvasController.SetActivePageConfig(item.colouringConfig);

            // The copy gets a UniqueId with a "_stickers" suffix so it differs from the main page,
            // is flagged to save as PNG, and has a null startImagePath so it starts with no base
            // image.
            stickerPageConfig = Instantiate(item.colouringConfig);
            stickerPageConfig.name = "StickerColouringPage";
            stickerPageConfig.UniqueId = stickerPageConfig.UniqueId + "_stickers";
            stickerPageConfig.SaveAsPNG = true;
            stickerPageConfig.startImagePath = null;
            stickerCanvasController.SetActivePageConfig(stickerPageConfig);
        }
    }

    public override void OnTransitionInComplete()
    {
        base.OnTransitionInComplete();
        SetBrushMode(EBrushMode.Pencil);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void OnTransitionOut()
    {
        base.OnTransitionOut();
    }

    /// <summary>
    /// Assigns the type filter and character flag, then asks the list to rebuild its items with
    /// them.
    /// </summary>
    private void SetItemList(ItemList list, List<BaseItem.ItemType> itemTypes, bool currentCharacterOnly)
    {
        DebugLog.Info("OpenGameItemList", DebugType.UI);

        list.itemTypes = itemTypes;
        list.currentCharacterOnly = currentCharacterOnly;
        list.AddItems();
    }

    protected override void OnBackButtonPressed()
    {
        ScreenManager.Instance.SetScreen(ScreenType.BookScreen);
    }

    /// <summary>
    /// Paint items set the colour and stamp items set the sticker texture, each marking itself
    /// selected in its list; unknown ids and other item types are ignored.
    /// </summary>
    public void GameItemUsed(Message message)
    {
        var gameItem = GameItemDatabase.FindByID(message.intMessageValue);

        if (gameItem != null)
        {
            if (gameItem.itemType == BaseItem.ItemType.Paints)
            {
                SetColour(gameItem.onUseCustom2);
                coloursList.idOfSelected = gameItem.id16;
            }
            else if (gameItem.itemType == BaseItem.ItemType.Stamps)
            {
                SetBrushTexture(gameItem.iconTexture);
                stampsList.idOfSelected = gameItem.id16;
            }
        }
    }

    /// <summary>
    /// Sticker mode clears the sticker canvas; every other mode, None included, clears the main
    /// canvas.
    /// </summary>
    public void ClearCanvas()
    {
        if (brushMode == EBrushMode.Sticker)
        {
            stickerCanvasController.ClearCanvas();
        }
        else
        {
            mainCanvasController.ClearCanvas();
        }
    }

    /// <summary>
    /// Routed the same way as ClearCanvas.
    /// </summary>
    public void Undo()
    {
        if (brushMode == EBrushMode.Sticker)
        {
            stickerCanvasController.Undo();
        }
        else
        {
            mainCanvasController.Undo();
        }
    }

    /// <summary>
    /// Cycles Pencil, Ink, Fill and back to Pencil; from sticker mode it returns to the mode saved
    /// by SetStickerMode instead. None matches no case and only refreshes the button.
    /// </summary>
    public void TogglePaintFill()
    {
        switch (brushMode)
        {
            case EBrushMode.Pencil: { SetBrushMode(EBrushMode.Ink); break; };
            case EBrushMode.Ink: { SetBrushMode(EBrushMode.Fill); break; };
            case EBrushMode.Fill: { SetBrushMode(EBrushMode.Pencil); break; };
            case EBrushMode.Sticker: { SetBrushMode(brushBeforeStamp); break; };
        }

        UpdateBrushButton();
    }

    /// <summary>
    /// brushBeforeStamp is saved only on entering sticker mode, so a second tap cannot overwrite it
    /// with Sticker.
    /// </summary>
    public void SetStickerMode()
    {
        if (brushMode != EBrushMode.Sticker)
        {
            brushBeforeStamp = brushMode;
            SetBrushMode(EBrushMode.Sticker);
            UpdateBrushButton();
        }
    }

    /// <summary>
    /// Applies the brush, scale, panel tweens and canvas visibility for the new mode, then records
    /// the mode and refreshes the button; asking for the current mode does nothing.
    /// </summary>
    private void SetBrushMode(EBrushMode newMode)
    {
        if (newMode == brushMode)
        {
            return;
        }

        switch (newMode)
        {
            case EBrushMode.Pencil:
                {
                    mainLineConfig.Brush = pencilBrush;
                    mainLineConfig.Scale = 0.15f;
                    paletteTween.PlayForward();
                    stampsTween.PlayReverse();
                    brushColour.enabled = true;
                    stickerCanvasRoot.SetActive(false);
                    mainCanvasRoot.SetActive(true);
                    break;
                }
            case EBrushMode.Ink:
                {
                    mainLineConfig.Brush = inkBrush;
                    mainLineConfig.Scale = 1f;
                    paletteTween.PlayForward();
                    stampsTween.PlayReverse();
                    brushColour.enabled = true;
                    stickerCanvasRoot.SetActive(false);
                    mainCanvasRoot.SetActive(true);
                    break;
                }
            case EBrushMode.Fill:
                {
                    mainLineConfig.Brush = fillBrush;
                    mainLineConfig.Scale = 1f;
                    paletteTween.PlayForward();
                    stampsTween.PlayReverse();
                    brushColour.enabled = true;
                    stickerCanvasRoot.SetActive(false);
                    mainCanvasRoot.SetActive(true);
                    break;
                }
            case EBrushMode.Sticker:
                {
                    // Only the sticker line config changes, so the main line config keeps its last
                    // brush, scale and colour for when a painting mode returns.
                    stickerLineConfig.Brush = stickerBrush;
                    paletteTween.PlayReverse();
                    stampsTween.PlayForward();
                    brushColour.enabled = false;
                    stickerCanvasRoot.SetActive(true);
                    mainCanvasRoot.SetActive(false);
                    break;
                };
        }


        brushMode = newMode;
        UpdateBrushButton();
    }

    public void SetColour(Color newColour)
    {
        // Only the main canvas line config is tinted; the sticker canvas colour is not touched
        // here.
        mainLineConfig.Color.Color = newColour;

        UpdateBrushButton();
    }

    public void SetBrushTexture(Texture texture)
    {
        stickerLineConfig.Texture = texture;
    }

    /// <summary>
    /// In sticker mode the button shows the mode TogglePaintFill would restore, e.g. Ink then
    /// stickers still shows "button_brush"; if that mode is None, the sprite is left as it was.
    /// </summary>
    private void UpdateBrushButton()
    {
        EBrushMode brushMode = (this.brushMode == EBrushMode.Sticker) ? brushBeforeStamp : this.brushMode;

        switch (brushMode)
        {
            case EBrushMode.Ink: { brushButton.normalSprite = "button_brush"; break; };
            case EBrushMode.Fill: { brushButton.normalSprite = "button_paintbucket"; break; };
            case EBrushMode.Pencil: { brushButton.normalSprite = "button_pencil"; break; };
        }

        brushColour.color = mainLineConfig.Color.Color;
    }

    /// <summary>
    /// savingImage blocks a second save coroutine while one runs; saveRoutine lets
    /// OnApplicationPause stop the save when permission is denied.
    /// </summary>
    private Coroutine saveRoutine;
    private bool savingImage = false;

    public void SavePictureToGallery()
    {
        if (!savingImage)
        {
            saveRoutine = StartCoroutine(CompositePictureAndSendToGallery());
        }
    }

    private IEnumerator CompositePictureAndSendToGallery()
    {
        savingImage = true;

        // Without write permission the routine polls each frame. The first pass sees
        // ShowPermissionRequest, the enum's default, and requests permission, then waits until
        // OnApplicationPause reports PermissionGranted.
        if (!Prime31.EtceteraAndroid.checkSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            // Show permission dialog box.
            while (permissionRequestState != PermissionRequestState.PermissionGranted)
            {
                yield return null;

                if (permissionRequestState == PermissionRequestState.ShowPermissionRequest)
                {
                    RequestPermission();
                }
            }
        }

        // Waiting for the end of the frame lets the canvases finish rendering before they are read
        // back.
        yield return new WaitForEndOfFrame();

        // Composites at the main canvas size: the painted back layer first, then the outline
        // blended on with blitMaterial, then the sticker layer on top, so stickers cover the
        // outline.
        var renderTarget = RenderTexture.GetTemporary((int)mainCanvasController.RenderTextureSize.x, (int)mainCanvasController.RenderTextureSize.y);
        Graphics.Blit(mainCanvasController.BackLayerController.RenderTexture, renderTarget);
        Graphics.Blit(mainCanvasController.OutlineTexture, renderTarget, blitMaterial);
        Graphics.Blit(stickerCanvasController.BackLayerController.RenderTexture, renderTarget, blitMaterial);

        Texture2D texture = new Texture2D((int)mainCanvasController.RenderTextureSize.x, (int)mainCanvasController.RenderTextureSize.y, TextureFormat.ARGB32, false);
        // ReadPixels copies from the active render texture, so the temporary target has to be made
        // active first.
        RenderTexture.active = renderTarget;
        texture.ReadPixels(new Rect(0, 0, (int)mainCanvasController.RenderTextureSize.x, (int)mainCanvasController.RenderTextureSize.y), 0, 0, false);

        // Every save writes the same file under persistentDataPath, creating its folder if absent,
        // and that file is what is passed to the gallery.
        string path = Path.Combine(Application.persistentDataPath, "Saves/PrireVik.jpg");
        Directory.CreateDirectory(Path.GetDirectoryName(path));

        File.WriteAllBytes(path, texture.EncodeToJPG(100));
        Destroy(texture);
        Prime31.EtceteraAndroid.saveImageToGallery(path, "PrireVik");

        savingImage = false;
        while (savingImage)
        {
            yield return null;   
        }

        RenderTexture.ReleaseTemporary(renderTarget);
    }

    /// <summary>
    /// Both of these clear savingImage after logging, so another save can start.
    /// </summary>
    void SaveImageToPhotoAlbumSucceed()
    {
        Debug.Log("SaveImageToPhotoAlbumSucceed");
        savingImage = false;
    }

    void SaveImageToPhotoAlbumFailed(string error)
    {
        Debug.Log("SaveImageToPhotoAlbumFailed: " + error);
        savingImage = false;
    }

    /// <summary>
    /// ShowPermissionRequest asks on the next polling frame, WaitResponse waits for the app to
    /// resume, and PermissionGranted lets the save continue.
    /// </summary>
    enum PermissionRequestState
    {
        ShowPermissionRequest,
        WaitResponse,
        PermissionGranted
    }

    PermissionRequestState permissionRequestState;

    void RequestPermission()
    {
        permissionRequestState = PermissionRequestState.WaitResponse;
        Prime31.EtceteraAndroid.requestPermissions(new string[] { "android.permission.WRITE_EXTERNAL_STORAGE" }, 575757);
    }

    /// <summary>
    /// On resume a pending request is settled by checking the permission again. If it was granted,
    /// the save loop stops waiting. If it was denied, the save is stopped, the state goes back to
    /// ShowPermissionRequest so the next save asks again, and a localized alert is shown.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            if (permissionRequestState == PermissionRequestState.WaitResponse)
            {
                if (Prime31.EtceteraAndroid.checkSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
                {
                    permissionRequestState = PermissionRequestState.PermissionGranted;
                }
                else
                {
                    // Handle the user denial...
                    if (saveRoutine != null)
                    {
                        StopCoroutine(saveRoutine);
                        savingImage = false;
                    }

                    permissionRequestState = PermissionRequestState.ShowPermissionRequest;

                    // Show message
                    Prime31.EtceteraAndroid.setAlertDialogTheme(16974394);
                    Prime31.EtceteraAndroid.showAlert(string.Empty, Localization.Get("DENIED_SAVE_IMAGE_TEXT"), Localization.Get("ALERT_OK_TEXT"));
                }
            }
        }
    }
}
