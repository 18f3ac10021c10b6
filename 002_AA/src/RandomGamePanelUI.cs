/*
 * Drives the random-map setup panel by editing, in place, the MapGenerationSettings object passed
 * to Init. Each pair of step buttons moves one field of those settings, and a matching Refresh
 * method rewrites its label and turns off whichever button sits at the end of the range. Sizes
 * step through a fixed ordered list, the amount settings step through their enum values by
 * integer, and biomes step through the list held by the map generation spec built from the
 * selected mods. Init must run before any click handler, because it stores the settings and builds
 * that spec, and the biome methods read the spec. Victory toggles add or remove conditions on the
 * settings and then call ProjectRomeUser.me.Save().
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using MiroRix.UI;

using TMPro;

public class RandomGamePanelUI : BaseMonoBehaviour
{
    [Header("Size")]
    public Button decSizeBtn;
    public Button incSizeBtn;
    public TextMeshProUGUI sizeLbl;

    [Header("Seed")]
    public Button genSeedBtn;
    public TMP_InputField seedIpt;

    [Header("Biome")]
    public Button decBiomeBtn;
    public Button incBiomeBtn;
    public TextMeshProUGUI biomeLbl;

    [Header("Water")]
    public Button decWaterBtn;
    public Button incWaterBtn;
    public TextMeshProUGUI waterLbl;

    [Header("Trees")]
    public Button decTreesBtn;
    public Button incTreesBtn;
    public TextMeshProUGUI treesLbl;

    [Header("Natural Resources")]
    public Button decNaturalResourcesBtn;
    public Button incNaturalResourcesBtn;
    public TextMeshProUGUI naturalResourcesLbl;

    [Header("Fish")]
    public Button decFishBtn;
    public Button incFishBtn;
    public TextMeshProUGUI fishLbl;

    [Header("Victory Conditions")]
    public GameObject victoryConditionsGrp;

    public Toggle monumentVictoryOnTgl;
    public Toggle monumentVictoryOffTgl;

    public TextMeshProUGUI marketVictoryLbl;
    public Toggle marketVictoryOnTgl;
    public Toggle marketVictoryOffTgl;

    [Header("Mods")]
    public GameObject activeModsGrp;
    public TextMeshProUGUI activeModCountLbl;

    [Header("Buttons")]
    public Button playBtn;
    public Button confirmBtn;

    private int minSize = 40;
    private int maxSize = 300;
    /// <summary>
    /// Size steps, smallest first; the size buttons move by position in this list, not by the
    /// enum's integer value. It is filled in the constructor.
    /// </summary>
    private List<MapGenerationSettings.SizeType> orderedSizes = new List<MapGenerationSettings.SizeType>();

    /// <summary>
    /// Cash balance used both as the target of a new market victory condition and as the
    /// &lt;amount&gt; text in the market label.
    /// </summary>
    private int targetMarketVictoryAmount = 10000;

    /// <summary>
    /// Set by Init around its own isOn assignments; while it is true, each ClickToggle...Victory
    /// handler returns at once, so those assignments neither add nor remove conditions nor save.
    /// </summary>
    private bool isSettingToggles = false;

    /// <summary>
    /// Null until RefreshModContent runs; its biomeIds list is the range the biome buttons step
    /// through.
    /// </summary>
    private MapGenerationSpec mapGenerationSpec;

    private MapGenerationSettings mapGenerationSettings;

    /// <summary>
    /// Raised by ClickConfirm only after the user data has been saved.
    /// </summary>
    public event Action onConfirm;

    public RandomGamePanelUI()
    {
        // The order of these adds is the order the size buttons step through.
        orderedSizes.Add(MapGenerationSettings.SizeType.Tiny);
        orderedSizes.Add(MapGenerationSettings.SizeType.Small);
        orderedSizes.Add(MapGenerationSettings.SizeType.Normal);
        orderedSizes.Add(MapGenerationSettings.SizeType.Large);
        orderedSizes.Add(MapGenerationSettings.SizeType.Huge);
    }

    /// <summary>
    /// With isSandbox true, the confirm button is shown and the play button and victory conditions
    /// group are hidden; with false, the reverse.
    /// </summary>
    public void Init(MapGenerationSettings mapGenerationSettings, bool isSandbox)
    {
        this.mapGenerationSettings = mapGenerationSettings;

        RefreshMods();
        // Must come before RefreshAll or any biome refresh, because this is where
        // mapGenerationSpec is assigned; it also runs RefreshAll itself.
        RefreshModContent();

        // A seed of 0 counts as unset, so a new one is drawn and stored in PlayerPrefs.
        if (mapGenerationSettings.seed == 0)
        {
            DoGenSeed();
        }

        RefreshAll();

        playBtn.gameObject.SetActive(!isSandbox);
        confirmBtn.gameObject.SetActive(isSandbox);

        isSettingToggles = true;

        victoryConditionsGrp.SetActive(!isSandbox);
        // Fills the <amount> placeholder of the translated description with
        // targetMarketVictoryAmount, so the label shows 10000.
        marketVictoryLbl.text = LocalizationManager.GetTranslation("ScenVict_5_Desc").Replace("<amount>", targetMarketVictoryAmount.ToString());
        // Prunes the list to the two condition kinds this panel can toggle: every other kind is
        // removed from the settings themselves, not just hidden. Several conditions of a kept kind
        // all stay.
        mapGenerationSettings.victoryConditions.RemoveAll(delegate (ScenarioVictoryConditionInfo _cond)
        {
            if (_cond.typeId == ScenarioVictoryID.Cash_Money_Balance || _cond.typeId == ScenarioVictoryID.Construct_Building)
            {
                return false;
            }
            return true;
        });

        // Each toggle pair is set from whether at least one condition of that kind survived the
        // prune.
        bool monumentConditionActive = mapGenerationSettings.victoryConditions.Exists(delegate (ScenarioVictoryConditionInfo _cond)
        {
            return _cond.typeId == ScenarioVictoryID.Construct_Building;
        });
        bool marketConditionActive = mapGenerationSettings.victoryConditions.Exists(delegate (ScenarioVictoryConditionInfo _cond)
        {
            return _cond.typeId == ScenarioVictoryID.Cash_Money_Balance;
        });

        monumentVictoryOnTgl.isOn = monumentConditionActive;
        monumentVictoryOffTgl.isOn = !monumentConditionActive;

        marketVictoryOnTgl.isOn = marketConditionActive;
        marketVictoryOffTgl.isOn = !marketConditionActive;

        isSettingToggles = false;
    }

    /// <summary>
    /// Restores the default spec as the starting point, lets each selected mod process its map
    /// generation content, and then takes whatever activeMapGenerationSpec holds afterwards as the
    /// panel's spec.
    /// </summary>
    void RefreshModContent()
    {
        CoreManager.instance.activeMapGenerationSpec = CoreManager.instance.defaultMapGenerationSpec;

        List<string> activeModIds = ProjectRomeUser.me.GetLastSelectedModIds();
        for (int i = 0; i < activeModIds.Count; i++)
        {
            ModEntry modEntry = ResourceSingleton<ModManager>.Instance.GetMod(activeModIds[i]);
            // Ids that ModManager no longer resolves are skipped.
            if (modEntry != null)
            {
                modEntry.ProcessMapGenerationContent();
            }
        }

        this.mapGenerationSpec = CoreManager.instance.activeMapGenerationSpec;

        RefreshAll();
    }

    void RefreshAll()
    {
        RefreshSize();
        RefreshSeed();
        RefreshWater();
        RefreshTrees();
        RefreshNaturalResources();
        RefreshFish();
        RefreshBiome();
    }

    /// <summary>
    /// Finds the current size's position by linear search. A size missing from orderedSizes is
    /// treated as position 0, so decreasing does nothing. Example: Normal sits at 2, so one click
    /// selects Small.
    /// </summary>
    void DoDecSize()
    {
        int index = 0;
        for (int i = 0; i < orderedSizes.Count; i++)
        {
            if (orderedSizes[i] == mapGenerationSettings.sizeType)
            {
                index = i;

                break;
            }
        }

        if (index > 0)
        {
            index--;

            mapGenerationSettings.sizeType = orderedSizes[index];

            RefreshSize();
        }
    }

    void DoIncSize()
    {
        int index = 0;
        for (int i = 0; i < orderedSizes.Count; i++)
        {
            if (orderedSizes[i] == mapGenerationSettings.sizeType)
            {
                index = i;

                break;
            }
        }

        // The upper bound is the number of SizeType values minus one.
        if (index < EnumUtil.GetValueList<MapGenerationSettings.SizeType>().Count - 1)
        {
            index++;

            mapGenerationSettings.sizeType = orderedSizes[index];

            RefreshSize();
        }
    }

    void RefreshSize()
    {
        int index = 0;
        // Same search as the step methods, so the button states match what a click would do.
        for (int i = 0; i < orderedSizes.Count; i++)
        {
            if (orderedSizes[i] == mapGenerationSettings.sizeType)
            {
                index = i;

                break;
            }
        }

        incSizeBtn.interactable = index < EnumUtil.GetValueList<MapGenerationSettings.SizeType>().Count - 1;
        decSizeBtn.interactable = index > 0;

        // The key is RandomMap_Size followed by the enum's integer value, and the translated text
        // is formatted with the entry of MapGenerationSettings.sizes at that same integer.
        sizeLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation(ReusableData.FormatString("RandomMap_Size{0}", (int) mapGenerationSettings.sizeType)), MapGenerationSettings.sizes[(int) mapGenerationSettings.sizeType].ToString());
    }

    /// <summary>
    /// Steps by the enum's integer value, so it relies on WaterAmountType values running from 0
    /// without gaps. At 0 nothing changes and no refresh happens.
    /// </summary>
    void DoDecWater()
    {
        int val = (int) mapGenerationSettings.waterAmountType;
        if (val > 0)
        {
            val--;

            mapGenerationSettings.waterAmountType = (MapGenerationSettings.WaterAmountType) val;

            RefreshWater();
        }
    }

    void DoIncWater()
    {
        int val = (int) mapGenerationSettings.waterAmountType;
        // With N enum values, N - 1 is the highest value reachable; clicks at the top are ignored.
        if (val < EnumUtil.GetValueList<MapGenerationSettings.WaterAmountType>().Count - 1)
        {
            val++;

            mapGenerationSettings.waterAmountType = (MapGenerationSettings.WaterAmountType) val;

            RefreshWater();
        }
    }

    void RefreshWater()
    {
        int val = (int) mapGenerationSettings.waterAmountType;

        incWaterBtn.interactable = val < EnumUtil.GetValueList<MapGenerationSettings.WaterAmountType>().Count - 1;
        decWaterBtn.interactable = val > 0;

        // The key is RandomMap_Water followed by the integer value.
        waterLbl.text = LocalizationManager.GetTranslation(ReusableData.FormatString("RandomMap_Water{0}", (int) mapGenerationSettings.waterAmountType));
    }

    /// <summary>
    /// Uses the same integer stepping rule as the water setting.
    /// </summary>
    void DoDecTrees()
    {
        int val = (int) mapGenerationSettings.treeAmountType;
        if (val > 0)
        {
            val--;

            mapGenerationSettings.treeAmountType = (MapGenerationSettings.TreeAmountType) val;

            RefreshTrees();
        }
    }

    void DoIncTrees()
    {
        int val = (int) mapGenerationSettings.treeAmountType;
        if (val < EnumUtil.GetValueList<MapGenerationSettings.TreeAmountType>().Count - 1)
        {
            val++;

            mapGenerationSettings.treeAmountType = (MapGenerationSettings.TreeAmountType) val;

            RefreshTrees();
        }
    }

    void RefreshTrees()
    {
        int val = (int) mapGenerationSettings.treeAmountType;

        incTreesBtn.interactable = val < EnumUtil.GetValueList<MapGenerationSettings.TreeAmountType>().Count - 1;
        decTreesBtn.interactable = val > 0;

        // The key is RandomMap_Trees followed by the integer value.
        treesLbl.text = LocalizationManager.GetTranslation(ReusableData.FormatString("RandomMap_Trees{0}", (int) mapGenerationSettings.treeAmountType));
    }

    /// <summary>
    /// Uses the same integer stepping rule as the water setting.
    /// </summary>
    void DoDecNaturalResources()
    {
        int val = (int) mapGenerationSettings.naturalResourceAmountType;
        if (val > 0)
        {
            val--;

            mapGenerationSettings.naturalResourceAmountType = (MapGenerationSettings.NaturalResourceAmountType) val;

            RefreshNaturalResources();
        }
    }

    void DoIncNaturalResources()
    {
        int val = (int) mapGenerationSettings.naturalResourceAmountType;
        if (val < EnumUtil.GetValueList<MapGenerationSettings.NaturalResourceAmountType>().Count - 1)
        {
            val++;

            mapGenerationSettings.naturalResourceAmountType = (MapGenerationSettings.NaturalResourceAmountType) val;

            RefreshNaturalResources();
        }
    }

    void RefreshNaturalResources()
    {
        int val = (int) mapGenerationSettings.naturalResourceAmountType;

        incNaturalResourcesBtn.interactable = val < EnumUtil.GetValueList<MapGenerationSettings.NaturalResourceAmountType>().Count - 1;
        decNaturalResourcesBtn.interactable = val > 0;

        naturalResourcesLbl.text = LocalizationManager.GetTranslation(ReusableData.FormatString("RandomMap_NaturalResources{0}", (int) mapGenerationSettings.naturalResourceAmountType));
    }

    /// <summary>
    /// Uses the same integer stepping rule as the water setting.
    /// </summary>
    void DoDecFish()
    {
        int val = (int) mapGenerationSettings.fishAmountType;
        if (val > 0)
        {
            val--;

            mapGenerationSettings.fishAmountType = (MapGenerationSettings.FishAmountType) val;

            RefreshFish();
        }
    }

    void DoIncFish()
    {
        int val = (int) mapGenerationSettings.fishAmountType;
        if (val < EnumUtil.GetValueList<MapGenerationSettings.FishAmountType>().Count - 1)
        {
            val++;

            mapGenerationSettings.fishAmountType = (MapGenerationSettings.FishAmountType) val;

            RefreshFish();
        }
    }

    void RefreshFish()
    {
        int val = (int) mapGenerationSettings.fishAmountType;

        incFishBtn.interactable = val < EnumUtil.GetValueList<MapGenerationSettings.FishAmountType>().Count - 1;
        decFishBtn.interactable = val > 0;

        fishLbl.text = LocalizationManager.GetTranslation(ReusableData.FormatString("RandomMap_Fish{0}", (int) mapGenerationSettings.fishAmountType));
    }

    void DoDecBiome()
    {
        // FindIndex returns -1 when the current biome is not in the spec's list; the index check
        // below then blocks any decrease.
        int currentIndex = mapGenerationSpec.biomeIds.FindIndex(delegate (BiomeId _biomeId)
        {
            return _biomeId == mapGenerationSettings.biomeType;
        });
        if (currentIndex > 0)
        {
            currentIndex--;

            mapGenerationSettings.biomeType = mapGenerationSpec.biomeIds[currentIndex];

            RefreshBiome();
        }
    }

    void DoIncBiome()
    {
        int currentIndex = mapGenerationSpec.biomeIds.FindIndex(delegate (BiomeId _biomeId)
        {
            return _biomeId == mapGenerationSettings.biomeType;
        });
        // For a biome missing from the list, -1 passes this check whenever the list has any
        // entries, so one click selects the first listed biome.
        if (currentIndex < mapGenerationSpec.biomeIds.Count - 1)
        {
            currentIndex++;

            mapGenerationSettings.biomeType = mapGenerationSpec.biomeIds[currentIndex];

            RefreshBiome();
        }
    }

    void RefreshBiome()
    {
        int currentIndex = mapGenerationSpec.biomeIds.FindIndex(delegate (BiomeId _biomeId)
        {
            return _biomeId == mapGenerationSettings.biomeType;
        });
        // For a missing biome only increase is enabled; with an empty list both buttons are
        // disabled.
        incBiomeBtn.interactable = currentIndex < mapGenerationSpec.biomeIds.Count - 1;
        decBiomeBtn.interactable = currentIndex > 0;

        // When no translation exists, the label shows the key with a leading ! instead, so the
        // missing entry can be seen on screen.
        biomeLbl.text = LocalizationManager.TryGetTranslation(ReusableData.FormatString("Biome_{0}", (int) mapGenerationSettings.biomeType), out string name) ? name : ReusableData.FormatString("!Biome_{0}", (int) mapGenerationSettings.biomeType);
    }

    void RefreshMods()
    {
        // Shows the count of last-selected mod ids, whether or not each id still resolves to a
        // mod, e.g. (3).
        activeModCountLbl.text = ReusableData.FormatString("({0})", ProjectRomeUser.me.GetLastSelectedModIds().Count.ToString());
    }

    /// <summary>
    /// Text that does not parse, including numbers outside int range, leaves the seed unchanged.
    /// RefreshSeed then overwrites the field with the current seed, so typing abc brings back the
    /// previous value.
    /// </summary>
    void OnUpdateSeed(string val)
    {
        if (int.TryParse(val, out int valInt))
        {
            // The seed goes to both the panel's settings and the scenario creation settings, and
            // is stored in PlayerPrefs under RNDGEN_SEED.
            mapGenerationSettings.seed = CoreManager.instance.scenarioCreationSettings.seed = valInt;

            PlayerPrefs.SetInt("RNDGEN_SEED", mapGenerationSettings.seed);
            PlayerPrefs.Save();
        }

        RefreshSeed();
    }

    void DoGenSeed()
    {
        // Unity's integer Random.Range excludes its upper bound, so the seed lies between 0 and
        // int.MaxValue - 1.
        mapGenerationSettings.seed = CoreManager.instance.scenarioCreationSettings.seed = UnityEngine.Random.Range(0, int.MaxValue);

        PlayerPrefs.SetInt("RNDGEN_SEED", mapGenerationSettings.seed);
        PlayerPrefs.Save();

        RefreshSeed();
    }

    void RefreshSeed()
    {
        seedIpt.text = mapGenerationSettings.seed.ToString();
    }

    public void ClickIncSize()
    {
        DoIncSize();
    }

    public void ClickDecSize()
    {
        DoDecSize();
    }

    public void OnEndEdit(string val)
    {
        OnUpdateSeed(val);
    }

    public void ClickGenRandomSeed()
    {
        DoGenSeed();
    }

    public void ClickIncWater()
    {
        DoIncWater();
    }

    public void ClickDecWater()
    {
        DoDecWater();
    }

    public void ClickIncTrees()
    {
        DoIncTrees();
    }

    public void ClickDecTrees()
    {
        DoDecTrees();
    }

    public void ClickIncNaturalResources()
    {
        DoIncNaturalResources();
    }

    public void ClickDecNaturalResources()
    {
        DoDecNaturalResources();
    }

    public void ClickIncFish()
    {
        DoIncFish();
    }

    public void ClickDecFish()
    {
        DoDecFish();
    }

    public void ClickIncBiome()
    {
        DoIncBiome();
    }

    public void ClickDecBiome()
    {
        DoDecBiome();
    }

    public void ClickToggleMonumentVictoryOn()
    {
        if (isSettingToggles)
        {
            return;
        }

        // Appends a new condition requiring one Monument_Large building.
        ScenarioVictoryConditionInfo victoryCondition = new ScenarioVictoryConstructBuildingsInfo()
        {
            typeId = ScenarioVictoryID.Construct_Building,
            buildingTypeId = BuildingID.Monument_Large,
            amount = 1
        };

        mapGenerationSettings.victoryConditions.Add(victoryCondition);

        ProjectRomeUser.me.Save();
    }

    public void ClickToggleMonumentVictoryOff()
    {
        if (isSettingToggles)
        {
            return;
        }

        // Removes every construct-building condition in the settings, not just one added here.
        mapGenerationSettings.victoryConditions.RemoveAll(delegate (ScenarioVictoryConditionInfo _cond)
        {
            return _cond.typeId == ScenarioVictoryID.Construct_Building;
        });

        ProjectRomeUser.me.Save();
    }

    public void ClickToggleMarketVictoryOn()
    {
        if (isSettingToggles)
        {
            return;
        }

        // The target amount comes from targetMarketVictoryAmount, the same value the market label
        // shows.
        ScenarioVictoryConditionInfo victoryCondition = new ScenarioVictoryCashMoneyBalanceInfo()
        {
            typeId = ScenarioVictoryID.Cash_Money_Balance,
            targetAmount = targetMarketVictoryAmount
        };

        mapGenerationSettings.victoryConditions.Add(victoryCondition);

        ProjectRomeUser.me.Save();
    }

    public void ClickToggleMarketVictoryOff()
    {
        if (isSettingToggles)
        {
            return;
        }

        // Removes every cash balance condition in the settings.
        mapGenerationSettings.victoryConditions.RemoveAll(delegate (ScenarioVictoryConditionInfo _cond)
        {
            return _cond.typeId == ScenarioVictoryID.Cash_Money_Balance;
        });

        ProjectRomeUser.me.Save();
    }

    public void ClickChooseMods()
    {
        // When the browser closes, the mod count and spec are rebuilt. The chosen biome is kept
        // even if the new spec no longer lists it, and the biome buttons then follow the -1 case
        // in RefreshBiome.
        WindowManager.instance.OpenWindowOverlay<ModBrowserWindow>(new ModBrowserWindow.ModBrowserWindowParams()
        {
            sourceType = ModBrowserWindow.SourceType.RandomMap,
            pageMode = ModBrowserWindow.PageMode.ChooseActive,
            closeFunc = delegate ()
            {
                RefreshMods();
                RefreshModContent();
            }
        });
    }

    public void ClickConfirm()
    {
        // Saves before raising onConfirm, so listeners run after the save call.
        ProjectRomeUser.me.Save();

        onConfirm?.Invoke();
    }
}
