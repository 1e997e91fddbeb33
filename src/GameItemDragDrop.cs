using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drag source for item icons. With cloneOnDrag, only food items start a drag, and the clone tweens
/// back to InitPos and destroys itself on release unless it was used at the mouth.
/// </summary>
public class GameItemDragDrop : UIDragDropItem
{
	public Vector3 CalculatedMouthPos = Vector3.zero;
	public ModelEventHandler mAnimationController;
	public  GameObject DeselectButton;

	public Vector3 InitPos = Vector3.zero;

	/// <summary>
	/// Ends an active drag when the app is paused, so a touch lost in the background does not leave
	/// the item stuck mid-drag.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause && mDragging)
		{
			StopDragging(gameObject);
		}
	}

	/// <summary>
	/// Screen-space Y gap between the lifted sprite and the touch point. It is static so
	/// FeedingState can aim the look-at at the sprite rather than the finger.
	/// </summary>
	public static float offsetDistance; 
	Vector3 initialScale;

	/// <summary>
	/// Start the dragging operation.
	/// </summary>
	protected override void StartDragging ()
	{
		Debug.Log("StartDragging");

		if (!mDragging)
		{
			if (cloneOnDrag)
			{
				if (mAnimationController == null)
				{
					mAnimationController = GameModule.CurrentCharacter.GetComponent<ModelEventHandler>();
				}
	
				// Maps the mouth from the 3D camera into the UI camera's world space through
				// viewport coordinates. Z is zeroed so that distances in OnDragDropMove are
				// measured in the UI plane only.
				if (mAnimationController != null && mAnimationController.MouthNode != null)
				{
					CalculatedMouthPos = Camera.main.WorldToViewportPoint(mAnimationController.MouthNode.transform.position);
					CalculatedMouthPos = UICamera.mainCamera.ViewportToWorldPoint(CalculatedMouthPos);
					CalculatedMouthPos.z = 0;

					Debug.DrawLine(CalculatedMouthPos, CalculatedMouthPos+Vector3.forward, Color.white, 3.0f);
				}

				
				GameItemButton gameItemButton = GetComponent<GameItemButton>();
				// Non-food items return here before base.StartDragging, so no drag starts and
				// IsEating stays false.
				if (gameItemButton == null || gameItemButton.gameItem.baseItem.IsFood == false)
					return;
				
				GameModule.CurrentCharacter.IsEating = true;


                if (DeselectButton == null)
                {
                    var list = NGUITools.FindInParents<ItemList>(gameObject);
                    DeselectButton = list.DeselectButton;
                }


				// The clone only exists after the base call, which is why everything below works
				// on UICamera.currentTouch.dragged rather than on this object.
				base.StartDragging();


				
				GameObject go = UICamera.currentTouch.dragged;
				go.transform.parent = ScreenManager.Instance.DragDropPanel.transform;
				go.transform.position = transform.position;
				go.transform.localRotation = transform.localRotation;
				go.transform.localScale = transform.localScale;

				// The clone's child sprite is set again from the source's sprite and atlas so it
				// shows the same image as the icon.
				GameObject childSprite = go.GetComponentInChildren<SpriteOrTextureController>().transform.Find("ItemSprite").gameObject;

				UISprite sourceSprite = childSprite.GetComponent<UISprite>();


				go.GetComponentInChildren<SpriteOrTextureController>().SetSprite(sourceSprite.spriteName, sourceSprite.atlas);


				// Offset the Item by X pixels world space
				Vector3 actualSpriteLocalPosition = childSprite.transform.localPosition;
				float offsetPixelsInYDirection = 0.35f;

				// The lift is 0.35 inches of physical screen, rescaled against a 1536-wide
				// reference. For example, at 264 dpi and 1536 px wide it is about 92 local units.
				actualSpriteLocalPosition.y += offsetPixelsInYDirection * Screen.dpi  * 1536 / Screen.width; // Not the correct conversion, but the correct means of figuring out the offset in world space.

                // The sprite is moved to the lifted spot only long enough to measure its screen Y,
                // then put back so the tween below can animate up from the start.
                Vector3 from = childSprite.transform.position;

				childSprite.transform.localPosition = actualSpriteLocalPosition ;

                Vector2 sP = Camera.main.WorldToScreenPoint(childSprite.transform.position);

                childSprite.transform.position = from;
			
				Vector2 rP = Camera.main.WorldToScreenPoint(childSprite.transform.position);



				TweenPosition.Begin(childSprite, 0.2f, actualSpriteLocalPosition );

				
				go.GetComponent<GameItemButton>().blockScaleUpdate = true;

				initialScale = transform.localScale;
				// Positive when the lifted sprite sits above the rest position on screen.
				// FeedingState adds it to the touch Y.
				offsetDistance = Mathf.Abs(rP.y) - Mathf.Abs(sP.y);

				GameItemButton gib = go.GetComponent<GameItemButton>();
				gib.IsDragging = true;
				NGUITools.SetActive(gib.usesRemainingLabel.gameObject, false);


				// The clone gets its own component instance, so mouth position, scale, controller
				// and InitPos have to be copied across or it would recompute them or fall back to
				// zero.
				GameItemDragDrop gameItemDragDrop = go.GetComponent<GameItemDragDrop>();
				gameItemDragDrop.initialScale = transform.localScale;

				UIDragScrollView dragScrollView = gameItemDragDrop.GetComponent<UIDragScrollView>();
				
				if (dragScrollView != null)
				{
					// Removing the scroll view forwarder stops the clone from scrolling the item
					// list while it is dragged.
					Destroy(dragScrollView);
				}
				gameItemDragDrop.DeselectButton = DeselectButton;
				gameItemDragDrop.CalculatedMouthPos = CalculatedMouthPos;
				gameItemDragDrop.mAnimationController = mAnimationController;
				gameItemDragDrop.InitPos = transform.position;

				// Disable the deselect button so that dropping a gameitm with a delay doesnt cause the deselect button to flicker
				NGUITools.SetActive(DeselectButton, false);

			} else {
				OnDragDropStart();
			}

		}
	}

	/// <summary>
	/// Notification sent when a drag & drop operation begins.
	/// </summary>

	protected override void OnDragDropStart ()
	{
		// Listeners are told before the base call so they see the drag start before the base class
		// runs its own start logic.
		MessageManager.SendToListeners(new Message(gameObject, MessageID.OnItemDragStart));

		mDragging = true;
		base.OnDragDropStart();

	}

	/// <summary>
	/// Notification sent to the dragged object when the drag event finishes.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{


		// Re-enabled first because it was hidden at drag start, and every release path below needs
		// it back.
		NGUITools.SetActive(DeselectButton, true);
		GameObject childSprite = GetComponentInChildren<SpriteOrTextureController>().transform.Find("ItemSprite").gameObject;
		// Move to child position, check hover, if hovering, use surface, inverse of calculation for child position
		// if not, use surface, which is null;
		if (UICamera.Raycast(UICamera.mainCamera.WorldToScreenPoint(childSprite.transform.position)))
		{
			surface = UICamera.hoveredObject;
		}
			
		GameItemButton SourceButton = GetComponent<GameItemButton>();

		if (surface != null)
		{
			MouthDropSurface mouth = surface.GetComponent<MouthDropSurface>();
			if (mouth != null)
			{
				
				bool itemUsed = false;
				
				if (SourceButton != null)
				{
					// Only a successful UseItem shrinks and destroys the clone. A failed use falls
					// through to the return-to-origin path below.
					itemUsed = SourceButton.gameItem.UseItem();

					if (itemUsed)
					{


						TweenScale ts = TweenScale.Begin(gameObject, 0.2f, Vector3.zero);
						EventDelegate.Add(ts.onFinished, DestroyClone, true);



						// For drag sources that dont have the button attached
						// Still send this but pack the sendig gameobject, so that the
						// Character can calculate it (on the item on dragend) instead.
						MessageManager.SendToListeners(new Message(gameObject, 
						                                           MessageID.OnItemDraggedToMouth,
						                                           SourceButton.gameItem.baseItem.id16));	
						// Returning skips resetting IsEating; the character's drag-end handling is
						// expected to deal with it.
						return;
					}

				} else {
					Debug.LogWarning("GameItemButton not present on dragged icon");
				}
			} else // We've dragged it onto some other type of drop target
			{

				// An id of -1 marks a drop that did not reach the mouth.
				MessageManager.SendToListeners(new Message(SourceButton.gameItem.gameObject, MessageID.OnRejectItem, GameItem.RejectGameItemReason.DroppedOutsideMouth.ToString()));

				MessageManager.SendToListeners(new Message(gameObject, 
				                                           MessageID.OnItemDraggedToMouth,
				                                           -1));
			}
			
		}
		else // We've dragged it away !
		{
			Debug.Log ("Dropped outside of mouth!!!");
			MessageManager.SendToListeners(new Message(SourceButton.gameItem.gameObject, MessageID.OnRejectItem,  GameItem.RejectGameItemReason.DroppedOutsideMouth.ToString()));

			MessageManager.SendToListeners(new Message(gameObject, 
			                                           MessageID.OnItemDraggedToMouth,
			                                           -1));
		}



		// Clearing this lets FeedingState.reason leave the feeding state on the next tick.
		GameModule.CurrentCharacter.IsEating = false;

		if (!cloneOnDrag) 
		{


			// The dragged object has been released

			mTouch = UICamera.currentTouch;

			// Re-enable the collider
			if (mButton != null) mButton.isEnabled = true;
			else if (mCollider != null) mCollider.enabled = true;
			else if (mCollider2D != null) mCollider2D.enabled = true;

			// If we have a drop container, reparent this object to it.
			UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

			if (container != null)
			{
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				Vector3 pos = mTrans.localPosition;
				pos.z = 0f;
				mTrans.localPosition = pos;
			}
			else
			{
				mTrans.parent = mParent;
			}

			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			mTable = NGUITools.FindInParents<UITable>(mParent);

			// Re-enable the drag scroll view
			if (mDragScrollView != null)
				StartCoroutine(EnableDragScrollView());

			// Update the grid and table references
			NGUITools.MarkParentAsChanged(gameObject);

			if (mTable != null) mTable.repositionNow = true;
			if (mGrid != null) mGrid.repositionNow = true;
		

			// Notify the widget that the drag operation has finished
			OnDragDropEnd();


		} else
		{

			// The clone tweens back to its source icon and is destroyed when the move tween ends.
			// The scale tween runs alongside it.
			TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, InitPos, true);
			TweenScale.Begin(gameObject, 0.2f, initialScale);
			EventDelegate.Add(tp.onFinished, DestroyClone, true);
		}

	}


	void DestroyClone()
	{
		Debug.Log("DestroyClone");
		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// Notification sent to the dragged object when the drag event happens. Only sent while dragging is happening.
	/// </summary>
	protected override void OnDragDropMove (Vector2 delta)
	{

		GameObject childSprite = GetComponentInChildren<SpriteOrTextureController>().transform.Find("ItemSprite").gameObject;
		// Distance is multiplied by 3 and clamped, so the item counts as fully away at 1/3 of a
		// world unit. At 0.1 units magnitude is 0.3 and ProximityToMouth is 0.7.
		float magnitude = Mathf.Clamp01((childSprite.transform.position - CalculatedMouthPos).magnitude * 3 );

		mAnimationController.ProximityToMouth = 1.0f - magnitude;

		// Scale the item down the closer it gets to the mouth
		if (mDragging)
		{
			// Lerps from initialScale near the mouth up to 1.3 times that when far away, so the
			// item actually shrinks as it approaches.
			transform.localScale = Vector3.Lerp(initialScale, initialScale * 1.3f,  magnitude);
		}
		
		base.OnDragDropMove(delta);
	}
	
	/// <summary>
	/// Unity's Update function.
	/// </summary>
	
	protected override void Update ()	
	{
		base.Update();
	}
}
