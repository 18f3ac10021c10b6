/*
 * Draws one requirement or product as an icon on a background with an optional amount badge. Every
 * public Init overload funnels into a typed Init for one id kind. That Init picks the background
 * (itemSprite for a concrete item, miscSprite for everything else), sets the icon and decides
 * whether the badge shows. An amount of -1 is the "no amount" value that hides the badge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ProductionItemUI : BaseMonoBehaviour
{
    public Sprite itemSprite;
    public Sprite miscSprite;
    public Image backgroundSpr;
    public Image iconImg;
    public GameObject amountBG;
    public TextMeshProUGUI amountLbl;

    public void Init(BuildingActiveNeedInfo residenceNeedInfo)
    {
        // A water need is shown as the concrete WATER item with no badge; any other need shows its
        // category with amount 1.
        if (residenceNeedInfo.itemCategory == Item.Category.WATER)
        {
            Init(ItemID.WATER, -1);
        }
        else
            Init(residenceNeedInfo.itemCategory, 1);
    }

    /// <summary>
    /// Picks the first set id in the order item, category, animal, natural resource. If none is set
    /// it falls through to the misc category, even when that is _NONE.
    /// </summary>
    public void Init(BuildingProductionRequirement itemRequirement)
    {
        if (itemRequirement.itemTypeId != ItemID._NONE)
            Init(itemRequirement.itemTypeId, itemRequirement.amount);
        else if (itemRequirement.itemCategory != Item.Category._NONE)
            Init(itemRequirement.itemCategory, itemRequirement.amount);
        else if (itemRequirement.animalTypeId != AnimalID._NONE)
            Init(itemRequirement.animalTypeId, itemRequirement.amount);
        else if (itemRequirement.naturalResourceTypeId != NaturalResourceID._NONE)
            Init(itemRequirement.naturalResourceTypeId, itemRequirement.amount);
        else
            Init(itemRequirement.miscCatTypeId, itemRequirement.amount);
    }

	public void Init(ItemStack itemStack)
	{
		Init(itemStack.itemTypeId, itemStack.quantity);
	}

	/// <summary>
	/// Shows the item with no amount badge by passing the -1 value.
	/// </summary>
	public void Init(ItemID itemTypeId)
	{
		Init(itemTypeId, -1);
	}

    /// <summary>
    /// amountBG may be unassigned, and then amountLbl is never touched. Any amount of 0 or more is
    /// shown, e.g. 0 shows "0"; -1 or lower hides both badge and label.
    /// </summary>
    public void Init(ItemID itemTypeId, int amount)
    {
        backgroundSpr.sprite = itemSprite;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(itemTypeId);
        if(amountBG != null)
        {
            // Turned on first and switched off again in the no-amount branch, so the final state
            // depends only on amount.
            amountBG.gameObject.SetActive(true);
            if(amount > -1)
            {
                amountLbl.gameObject.SetActive(true);
                amountLbl.text = amount.ToString();
            }
            else
            {
                amountBG.gameObject.SetActive(false);
                amountLbl.gameObject.SetActive(false);
            }
        }
    }

    public void Init(Item.Category itemCategory, int amount)
    {
        backgroundSpr.sprite = miscSprite;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(itemCategory);
        if(amountBG != null)
        {
            amountBG.gameObject.SetActive(true);
            if(amount > -1)
            {
                amountLbl.gameObject.SetActive(true);
                amountLbl.text = amount.ToString();
            }
            else
            {
                amountBG.gameObject.SetActive(false);
                amountLbl.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Natural resources, animals and misc categories always hide the badge, whatever amount is
    /// passed.
    /// </summary>
    public void Init(NaturalResourceID naturalResourceTypeId, int amount)
    {
        backgroundSpr.sprite = miscSprite;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(naturalResourceTypeId);
        if (amountBG != null)
        {
            amountBG.gameObject.SetActive(false);
            amountLbl.gameObject.SetActive(false);
        }
    }

    public void Init(AnimalID animalTypeId, int amount)
    {
        backgroundSpr.sprite = miscSprite;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(animalTypeId);
        if(amountBG != null)
        {
            amountBG.gameObject.SetActive(false);
            amountLbl.gameObject.SetActive(false);
        }
    }

    public void Init(Game.MiscellaneousCategory miscellaneousCategoryId, int amount)
    {
        backgroundSpr.sprite = miscSprite;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(miscellaneousCategoryId);
        if(amountBG != null)
        {
            amountBG.gameObject.SetActive(false);
            amountLbl.gameObject.SetActive(false);
        }
    }
}
