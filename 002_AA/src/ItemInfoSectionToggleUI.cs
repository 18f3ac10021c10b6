/*
 * Drives one section tab of the item info panel and its alert badge. For the DEMAND section,
 * Refresh shows how many buildings have urgent demand for the item or category. For FLAG_RULES,
 * CustomRefresh counts the entities carrying rules for it, and it reruns on every
 * flag-rules-changed event once InitGame has subscribed. The badge is only touched when a count
 * differs from the cached value. Reset puts the caches back to -1 so the next refresh always
 * redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemInfoSectionToggleUI : BaseMonoBehaviour {
    public ItemInfoPanelUI.Section section;
    public Toggle mainTgl;
    [Header("Demands")]
    public GameObject demandAlertsGrp;
    public TextMeshProUGUI demandAmountLbl;

    /// <summary>
    /// -1 means nothing has been shown yet, so a first count of 0 still counts as a change and
    /// hides the badge.
    /// </summary>
    int curDemandTotal = -1;
    int curFlagRulesTotal = -1;

    ItemID itemTypeId;
    Item.Category itemCategory;

    public void Init(ItemID itemTypeId, Item.Category itemCategory) {
        this.itemTypeId = itemTypeId;
        this.itemCategory = itemCategory;

        Refresh();
        CustomRefresh();
    }

    /// <summary>
    /// Pair this with UnInitGame; the listener is keyed by this object and the event name.
    /// </summary>
    public void InitGame() {
        GameEventAggregator.Listen(this, "meFlagRulesChanged", CustomRefresh);
    }

    public void UnInitGame() {
        GameEventAggregator.StopListening(this, "meFlagRulesChanged");
    }

    public void Refresh() {
        // Tabs other than DEMAND ignore this call.
        if(section == ItemInfoPanelUI.Section.DEMAND) {
            int total = 0;

            if(itemTypeId != ItemID._NONE) {
                // A missing key leaves total at 0, which hides the badge.
                Player.me.itemUrgentDemandBuildingCountDict.TryGetValue(itemTypeId, out total);
            } else if(itemCategory != Item.Category._NONE) {
                Player.me.itemCategoryUrgentDemandBuildingCounts.TryGetValue(itemCategory, out total);
            }

            if(total != curDemandTotal) {
                demandAlertsGrp.SetActive(total > 0);

                // The label is only rewritten for a positive count, so a hidden badge keeps its
                // old text.
                if(total > 0) {
                    demandAmountLbl.text = total.ToString();
                }

                curDemandTotal = total;
            }
        }
    }

    public void CustomRefresh() {
        if(section == ItemInfoPanelUI.Section.FLAG_RULES) {
            int count = 0;

            // For a single item, each matching entity adds one. That covers flags, transport
            // buildings with an incoming or outgoing rule, transport boats and trains.
            if(itemTypeId != ItemID._NONE) {
                foreach(Flag flag in Player.me.flags) {
                    if(flag.HasRuleFor(itemTypeId)) {
                        count++;
                    }
                }
                foreach(Building building in Player.me.buildings) {
                    if(building.IsTransportBuilding()) {
                        if(building.HasOutgoingRuleFor(itemTypeId) || building.HasIncomingRuleFor(itemTypeId)) {
                            count++;
                        }
                    }
                }
                foreach(Boat boat in Player.me.boats) {
                    TransportBoat transportBoat = boat as TransportBoat;
                    if(transportBoat != null && transportBoat.HasRuleFor(itemTypeId)) {
                        count++;
                    }
                }
                foreach(Train train in Player.me.trains) {
                    if(train.HasRuleFor(itemTypeId)) {
                        count++;
                    }
                }
            } else if(itemCategory != Item.Category._NONE) {
                // In a category an entity can match several items, so the uids go into the shared
                // static hash set and the count is its size. For example, a flag with rules for
                // two items in the category counts once. The set is cleared before it is filled.
                List<ItemID> items = Game.instance.codex.GetItemsByCategory(itemCategory);
                ReusableData.tempEntityUIdHash.Clear();

                foreach(Flag flag in Player.me.flags) {
                    foreach(ItemID typeId in items) {
                        if(flag.HasRuleFor(typeId)) {
                            ReusableData.tempEntityUIdHash.Add(flag.uid);
                        }
                    }
                }
                foreach(Building building in Player.me.buildings) {
                    if(building.IsTransportBuilding()) {
                        foreach(ItemID typeId in items) {
                            if(building.HasOutgoingRuleFor(typeId) || building.HasIncomingRuleFor(typeId)) {
                                ReusableData.tempEntityUIdHash.Add(building.uid);
                            }
                        }
                    }
                }
                foreach(Boat boat in Player.me.boats) {
                    // A boat that is not a TransportBoat casts to null and never matches.
                    TransportBoat transportBoat = boat as TransportBoat;
                    foreach(ItemID typeId in items) {
                        if(transportBoat != null && transportBoat.HasRuleFor(typeId)) {
                            ReusableData.tempEntityUIdHash.Add(boat.uid);
                        }
                    }
                }
                foreach(Train train in Player.me.trains) {
                    foreach(ItemID typeId in items) {
                        if(train.HasRuleFor(typeId)) {
                            ReusableData.tempEntityUIdHash.Add(train.uid);
                        }
                    }
                }

                count = ReusableData.tempEntityUIdHash.Count;
            }

            if(count != curFlagRulesTotal) {
                demandAlertsGrp.SetActive(count > 0);

                if(count > 0) {
                    demandAmountLbl.text = count.ToString();
                }

                curFlagRulesTotal = count;
            }
        }
    }

    /// <summary>
    /// Also hides the whole tab. The -1 caches force the next Refresh or CustomRefresh to redraw.
    /// </summary>
    public void Reset() {
        if(demandAlertsGrp != null) demandAlertsGrp.SetActive(false);
        gameObject.SetActive(false);

        curDemandTotal = -1;
        curFlagRulesTotal = -1;
    }

    /// <summary>
    /// Does nothing when no Animator is attached. Unprompt sets a separate Normal parameter instead
    /// of clearing Prompt.
    /// </summary>
    public void Prompt() {
        if(GetComponent<Animator>() != null) {
            GetComponent<Animator>().SetBool("Prompt", true);
        }
    }

    public void Unprompt() {
        if(GetComponent<Animator>() != null) {
            GetComponent<Animator>().SetBool("Normal", true);
        }
    }
}
