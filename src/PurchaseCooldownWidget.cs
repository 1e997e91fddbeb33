/*
 * Shows a live countdown for a vendor item's purchase cooldown. It reads the item from the
 * enclosing VendorItemButton on each enable and refreshes the label every physics step. At zero it
 * asks the parent PriceWidget to re-evaluate the item, and SetGameItem then leaves cooldown mode
 * because the remaining time is no longer above zero.
 */
using UnityEngine;
using System;

/// <summary>
/// Displays the remaining time before a timer is up
/// </summary>
[RequireComponent(typeof(UILabel))]
public class PurchaseCooldownWidget : MonoBehaviour
{
    private UILabel label;
    private BaseItem item;


    #region Unity Interface
    private void Awake()
    {
        label = GetComponent<UILabel>();

        // Awake runs before OnEnable, so item is still null here and this call returns at once;
        // FixedUpdate fills the label first.
        SetLabel();
    }

    private void OnEnable()
    {
        //Retrieve the linked item
        VendorItemButton control = NGUITools.FindInParents<VendorItemButton>( gameObject );
        item = control.GetGameItem();
    }

    private void FixedUpdate()
    {
        SetLabel();
    }
    #endregion

    private void SetLabel()
    {
        if(item == null) return;

        if(item.HasPurchaseCooldown)
        {
            TimeSpan cooldownTime = item.PurchaseCooldownTime;

            // A cooldown of 1 hour 5 minutes 3 seconds gives "01:05:03", and one of 4 minutes 7
            // seconds gives "04:07".
            if(cooldownTime.TotalHours >= 1)
            {
                label.text = string.Format("{0:00}:{1:00}:{2:00}", cooldownTime.Hours, cooldownTime.Minutes, cooldownTime.Seconds);
            }
            else
            {
                label.text = string.Format("{0:00}:{1:00}", cooldownTime.Minutes, cooldownTime.Seconds);
            }

            //Time is up, update the button
            if(cooldownTime.TotalSeconds == 0)
            {
                PriceWidget widget = NGUITools.FindInParents<PriceWidget>( gameObject );
                widget.SetGameItem(item);
            }
        }
        else
        {
            Debug.LogError("Invalid item");
        }
    }
}
