/*
 * Drives the new-scenario screen: each decrement/increment pair edits one field of the shared
 * CoreManager.instance.scenarioCreationSettings, then calls a matching Refresh method that redraws
 * its label and enables or disables the buttons at the ends of the range. ProcessOpen seeds that
 * state, rebuilds the map generation spec from the selected mods and refreshes every control. The
 * seed is kept in three places at once: the scenario settings, the user's map generation settings
 * and PlayerPrefs. Creating the scenario packs the chosen size and start height into a
 * GameSettings for CoreManager.
 */
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;
using MiroRix;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using Steamworks;
using System;

public class NewScenarioWindow : ProjectRomeWindow
{
    /// <summary>
    /// Only one of these two groups is shown at a time, chosen in RefreshTerrainType from the
    /// current terrain type.
    /// </summary>
    public GameObject flatGrp;
    public GameObject randomGrp;
    public Toggle terrainFlatTgl;
    public Toggle terrainRandomTgl;

    [Header("Size")]
    public Button decSizeBtn;
    public Button incSizeBtn;
    public TextMeshProUGUI sizeLbl;

    [Header("Seed")]
    public TMP_InputField seedIpt;

    [Header("Random - Biome")]
    public Button decBiomeBtn;
    public Button incBiomeBtn;
    public TextMeshProUGUI biomeLbl;

    [Header("Random - Water")]
    public Button decWaterBtn;
    public Button incWaterBtn;
    public TextMeshProUGUI waterLbl;

    [Header("Random - Natural Resources")]
    public Button decNaturalResourcesBtn;
    public Button incNaturalResourcesBtn;
    public TextMeshProUGUI naturalResourcesLbl;

    [Header("Random - Fish")]
    public Button decFishBtn;
    public Button incFishBtn;
    public TextMeshProUGUI fishLbl;

    [Header("Random - Tree")]
    public Button decTreesBtn;
    public Button incTreesBtn;
    public TextMeshProUGUI treesLbl;

    [Header("Active Mods")]
    public TextMeshProUGUI activeModCountLbl;

    [Header("Flat Height")]
    public Button decHeightBtn;
    public Button incHeightBtn;
    public TextMeshProUGUI heightLbl;
    public TMP_InputField heightIpt;

    void DoClose()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<CustomScenariosWindow>();
    }

    /// <summary>
    /// Steps down by 20 and clamps at 20, so from 30 the size goes to 10 and is raised back to 20,
    /// and from 20 it stays at 20.
    /// </summary>
    void DoDecSize()
    {
        CoreManager.instance.scenarioCreationSettings.terrainSize -= 20;
        if (CoreManager.instance.scenarioCreationSettings.terrainSize < 20)
        {
            CoreManager.instance.scenarioCreationSettings.terrainSize = 20;
        }

        RefreshSize();
    }

    /// <summary>
    /// The upper limit comes from RefreshSize disabling the increase button once the size reaches
    /// maxSize, so from 280 one step gives 300 and the button turns off.
    /// </summary>
    void DoIncSize()
    {
        CoreManager.instance.scenarioCreationSettings.terrainSize += 20;

        RefreshSize();
    }

    int seed = 1816113465;

    /// <summary>
    /// Runs after every size change and on open, so the label and button states match the stored
    /// size.
    /// </summary>
    void RefreshSize()
    {
        incSizeBtn.interactable = CoreManager.instance.scenarioCreationSettings.terrainSize < maxSize;
        decSizeBtn.interactable = CoreManager.instance.scenarioCreationSettings.terrainSize > minSize;

        sizeLbl.text = CoreManager.instance.scenarioCreationSettings.terrainSize.ToString();
    }

    /// <summary>
    /// Upper size bound, read only by RefreshSize to gate the increase button.
    /// </summary>
    int maxSize = 300;
    int minSize = 20;
    /// <summary>
    /// Index into startHeights, not a StartHeightID value; 2 selects LowLand at height 100. It is
    /// kept on the window rather than in the scenario settings, and ProcessOpen writes its height
    /// back into them.
    /// </summary>
    int currentStartHeightId = 2;

    /// <summary>
    /// Ordered from lowest to highest, so the increment button walks the index through rising
    /// heights; RefreshHeight shows the entry's StartHeightID name, and its height is what the
    /// scenario receives.
    /// </summary>
    List<StartHeight> startHeights = new List<StartHeight>{
            new StartHeight{ startHeightId = StartHeightID.DeepSea, height = 40 },
            new StartHeight{ startHeightId = StartHeightID.ShallowSea, height = 70 },
            new StartHeight{ startHeightId = StartHeightID.LowLand, height = 100 },
            new StartHeight{ startHeightId = StartHeightID.Highland, height = 140 },
            new StartHeight{ startHeightId = StartHeightID.Mountain, height = 200 },
        };

    /// <summary>
    /// Clamps at 0 and always rewrites terrainStartHeight from the table, so a click at index 0
    /// reapplies 40.
    /// </summary>
    void DoDecHeight()
    {
        currentStartHeightId--;

        if (currentStartHeightId < 0)
        {
            currentStartHeightId = 0;
        }

        CoreManager.instance.scenarioCreationSettings.terrainStartHeight = startHeights[currentStartHeightId].height;

        RefreshHeight();
    }

    /// <summary>
    /// From index 3 (Highland, 140) a click reaches 4 (Mountain, 200); further clicks are clamped
    /// to the last entry.
    /// </summary>
    void DoIncHeight()
    {
        currentStartHeightId++;

        if (currentStartHeightId >= startHeights.Count)
        {
            currentStartHeightId = startHeights.Count - 1;
        }

        CoreManager.instance.scenarioCreationSettings.terrainStartHeight = startHeights[currentStartHeightId].height;

        RefreshHeight();
    }

    void RefreshHeight()
    {
        incHeightBtn.interactable = currentStartHeightId < startHeights.Count - 1;
        decHeightBtn.interactable = currentStartHeightId > 0;

        heightLbl.text = startHeights[currentStartHeightId].startHeightId.GetName();
    }

    /// <summary>
    /// Cached from CoreManager.instance.activeMapGenerationSpec in RefreshModContent; the biome
    /// methods dereference it, so it must be set before they run.
    /// </summary>
    MapGenerationSpec mapGenerationSpec;

    /// <summary>
    /// Finds the position of the current biome id in the spec's list and moves one step down; if
    /// the id is not in the list, FindIndex gives -1 and nothing changes.
    /// </summary>
    void DoDecBiome()
    {
        var currentBiomeIndex = mapGenerationSpec.biomeIds.FindIndex(_biomeId => _biomeId == CoreManager.instance.scenarioCreationSettings.biomeId);

        if (currentBiomeIndex > 0)
        {
            currentBiomeIndex--;

            CoreManager.instance.scenarioCreationSettings.biomeId = mapGenerationSpec.biomeIds[currentBiomeIndex];

            RefreshBiome();
        }
    }

    /// <summary>
    /// With an id missing from the list, FindIndex gives -1, which passes the check and moves to
    /// index 0, the list's first biome.
    /// </summary>
    void DoIncBiome()
    {
        var currentBiomeIndex = mapGenerationSpec.biomeIds.FindIndex(_biomeId => _biomeId == CoreManager.instance.scenarioCreationSettings.biomeId);

        if (currentBiomeIndex < mapGenerationSpec.biomeIds.Count - 1)
        {
            currentBiomeIndex++;

            CoreManager.instance.scenarioCreationSettings.biomeId = mapGenerationSpec.biomeIds[currentBiomeIndex];

            RefreshBiome();
        }
    }

    /// <summary>
    /// The label uses TryGetTranslation, so biome 3 looks up Biome_3 and, if that key is absent,
    /// shows !Biome_3 instead.
    /// </summary>
    void RefreshBiome()
    {
        var currentBiome = mapGenerationSpec.biomeIds.FindIndex(_biomeId => _biomeId == CoreManager.instance.scenarioCreationSettings.biomeId);

        incBiomeBtn.interactable = currentBiome < mapGenerationSpec.biomeIds.Count - 1;
        decBiomeBtn.interactable = currentBiome > 0;
        biomeLbl.text = LocalizationManager.TryGetTranslation("Biome_{0}".FormatString((int)CoreManager.instance.scenarioCreationSettings.biomeId), out string val) ? val : "!Biome_{0}".FormatString((int)CoreManager.instance.scenarioCreationSettings.biomeId);
    }

    /// <summary>
    /// The water, natural resource, tree and fish settings all step their enum by its integer value
    /// between 0 and the enum's value count minus one, which relies on the values running
    /// contiguously from 0; with three values the range is 0 to 2.
    /// </summary>
    void DoDecWater()
    {
        var currentWater = (int)CoreManager.instance.scenarioCreationSettings.waterAmountType;

        if (currentWater > 0)
        {
            currentWater--;

            CoreManager.instance.scenarioCreationSettings.waterAmountType = (MapGenerationSettings.WaterAmountType)currentWater;

            RefreshWater();
        }
    }

    void DoIncWater()
    {
        var currentWater = (int)CoreManager.instance.scenarioCreationSettings.waterAmountType;

        if (currentWater < EnumUtil.GetValueList<MapGenerationSettings.WaterAmountType>().Count - 1)
        {
            currentWater++;

            CoreManager.instance.scenarioCreationSettings.waterAmountType = (MapGenerationSettings.WaterAmountType)currentWater;

            RefreshWater();
        }
    }

    /// <summary>
    /// The key is built from the integer value, so value 1 looks up RandomMap_Water1;
    /// GetTranslation is used directly, without the fallback text RefreshBiome has.
    /// </summary>
    void RefreshWater()
    {
        var currentWater = (int)CoreManager.instance.scenarioCreationSettings.waterAmountType;

        incWaterBtn.interactable = currentWater < EnumUtil.GetValueList<MapGenerationSettings.WaterAmountType>().Count - 1;
        decWaterBtn.interactable = currentWater > 0;
        waterLbl.text = LocalizationManager.GetTranslation("RandomMap_Water{0}".FormatString((int)CoreManager.instance.scenarioCreationSettings.waterAmountType));
    }

    void DoDecNaturalResources()
    {
        var currentNaturalResources = (int)CoreManager.instance.scenarioCreationSettings.naturalResourceAmountType;

        if (currentNaturalResources > 0)
        {
            currentNaturalResources--;

            CoreManager.instance.scenarioCreationSettings.naturalResourceAmountType = (MapGenerationSettings.NaturalResourceAmountType)currentNaturalResources;

            RefreshNaturalResources();
        }
    }

    void DoIncNaturalResources()
    {
        var currentNaturalResources = (int)CoreManager.instance.scenarioCreationSettings.naturalResourceAmountType;

        if (currentNaturalResources < EnumUtil.GetValueList<MapGenerationSettings.NaturalResourceAmountType>().Count - 1)
        {
            currentNaturalResources++;

            CoreManager.instance.scenarioCreationSettings.naturalResourceAmountType = (MapGenerationSettings.NaturalResourceAmountType)currentNaturalResources;

            RefreshNaturalResources();
        }
    }

    void RefreshNaturalResources()
    {
        var currentNaturalResources = (int)CoreManager.instance.scenarioCreationSettings.naturalResourceAmountType;

        incNaturalResourcesBtn.interactable = currentNaturalResources < EnumUtil.GetValueList<MapGenerationSettings.NaturalResourceAmountType>().Count - 1;
        decNaturalResourcesBtn.interactable = currentNaturalResources > 0;
        naturalResourcesLbl.text = LocalizationManager.GetTranslation("RandomMap_NaturalResources{0}".FormatString((int)CoreManager.instance.scenarioCreationSettings.naturalResourceAmountType));
    }

    void DoDecTrees()
    {
        var currentTrees = (int)CoreManager.instance.scenarioCreationSettings.treeAmountType;

        if (currentTrees > 0)
        {
            currentTrees--;

            CoreManager.instance.scenarioCreationSettings.treeAmountType = (MapGenerationSettings.TreeAmountType)currentTrees;

            RefreshTrees();
        }
    }

    void DoIncTrees()
    {
        var currentTrees = (int)CoreManager.instance.scenarioCreationSettings.treeAmountType;

        if (currentTrees < EnumUtil.GetValueList<MapGenerationSettings.TreeAmountType>().Count - 1)
        {
            currentTrees++;

            CoreManager.instance.scenarioCreationSettings.treeAmountType = (MapGenerationSettings.TreeAmountType)currentTrees;

            RefreshTrees();
        }
    }

    void RefreshTrees()
    {
        var currentTrees = (int)CoreManager.instance.scenarioCreationSettings.treeAmountType;

        incTreesBtn.interactable = currentTrees < EnumUtil.GetValueList<MapGenerationSettings.TreeAmountType>().Count - 1;
        decTreesBtn.interactable = currentTrees > 0;
        treesLbl.text = LocalizationManager.GetTranslation("RandomMap_Trees{0}".FormatString((int)CoreManager.instance.scenarioCreationSettings.treeAmountType));
    }

    void DoDecFish()
    {
        var currentFish = (int)CoreManager.instance.scenarioCreationSettings.fishType;

        if (currentFish > 0)
        {
            currentFish--;

            CoreManager.instance.scenarioCreationSettings.fishType = (MapGenerationSettings.FishAmountType)currentFish;

            RefreshFish();
        }
    }

    void DoIncFish()
    {
        var currentFish = (int)CoreManager.instance.scenarioCreationSettings.fishType;

        if (currentFish < EnumUtil.GetValueList<MapGenerationSettings.FishAmountType>().Count - 1)
        {
            currentFish++;

            CoreManager.instance.scenarioCreationSettings.fishType = (MapGenerationSettings.FishAmountType)currentFish;

            RefreshFish();
        }
    }

    void RefreshFish()
    {
        var currentFish = (int)CoreManager.instance.scenarioCreationSettings.fishType;

        incFishBtn.interactable = currentFish < EnumUtil.GetValueList<MapGenerationSettings.FishAmountType>().Count - 1;
        decFishBtn.interactable = currentFish > 0;
        fishLbl.text = LocalizationManager.GetTranslation("RandomMap_Fish{0}".FormatString((int)CoreManager.instance.scenarioCreationSettings.fishType));
    }

    /// <summary>
    /// Shows the number of selected map mod ids in parentheses, so three ids give (3).
    /// </summary>
    void RefreshMods()
    {
        activeModCountLbl.text = "({0})".FormatString(ProjectRomeUser.me.GetLastSelectedCreateMapModIds().Count.ToString());
    }

    void DoCreateRandomMap()
    {
        ConfirmDoCreateRandomMap();
    }

    /// <summary>
    /// Builds the GameSettings handed to CoreManager.CreateNewScenario: a new seed from
    /// UnityEngine.Random between 0 and int.MaxValue - 1, the chosen terrain size, fixed latitude
    /// 40 with spread 50, no automatic HQ placement, and the height of the current start height
    /// index.
    /// </summary>
    void ConfirmDoCreateRandomMap()
    {
        var gameSettings = new GameSettings()
        {
            seed = UnityEngine.Random.Range(0, int.MaxValue),
            terrainSize = CoreManager.instance.scenarioCreationSettings.terrainSize,
            latitude = 40f,                                                                 
            latitudeSpread = 50f,
            hasAutoPlaceHQ = false,
            terrainStartHeight = startHeights[currentStartHeightId].height
        };
        CoreManager.instance.CreateNewScenario(gameSettings);
    }

    /// <summary>
    /// Only text that parses as an int is stored, in both settings objects and in PlayerPrefs under
    /// RNDGEN_SEED, and negative numbers parse too. Otherwise the seed stays as it was, and
    /// RefreshSeed overwrites the field with it, so typing abc restores the previous number.
    /// </summary>
    void OnUpdateSeed(string val)
    {
        var seed = 0;
        if (int.TryParse(val, out seed))
        {
            CoreManager.instance.scenarioCreationSettings.seed = ProjectRomeUser.me.mapGenerationSettings.seed = seed;
            PlayerPrefs.SetInt("RNDGEN_SEED", CoreManager.instance.scenarioCreationSettings.seed);
            PlayerPrefs.Save();
        }

        RefreshSeed();
    }

    /// <summary>
    /// With a seed of 0 it restores the seed saved in PlayerPrefs, which is itself 0 when none was
    /// saved; with any other seed it rolls a new random one. Either way the result is saved back to
    /// PlayerPrefs, so the next session starts from it.
    /// </summary>
    void DoGenSeed()
    {
        if (CoreManager.instance.scenarioCreationSettings.seed == 0)
        {
            CoreManager.instance.scenarioCreationSettings.seed = ProjectRomeUser.me.mapGenerationSettings.seed = PlayerPrefs.GetInt("RNDGEN_SEED", 0);
        }
        else
        {
            CoreManager.instance.scenarioCreationSettings.seed = ProjectRomeUser.me.mapGenerationSettings.seed = UnityEngine.Random.Range(0, int.MaxValue);
        }
                
        PlayerPrefs.SetInt("RNDGEN_SEED", CoreManager.instance.scenarioCreationSettings.seed);
        PlayerPrefs.Save();

        RefreshSeed();
    }

    void RefreshSeed()
    {
        seedIpt.text = CoreManager.instance.scenarioCreationSettings.seed.ToString();
    }            

    void SetTerrainType(ScenarioCreationSettings.TerrainType terrainType)
    {
        CoreManager.instance.scenarioCreationSettings.terrainType = terrainType;

        RefreshTerrainType();
    }

    /// <summary>
    /// Shows the flat group for Flat and the random group for Random.
    /// </summary>
    void RefreshTerrainType()
    {
        flatGrp.SetActive(CoreManager.instance.scenarioCreationSettings.terrainType == ScenarioCreationSettings.TerrainType.Flat);
        randomGrp.SetActive(CoreManager.instance.scenarioCreationSettings.terrainType == ScenarioCreationSettings.TerrainType.Random);
    }

    /// <summary>
    /// Rebuilds the active spec on every call: it points the active spec back at the default spec,
    /// lets each selected mod process its map generation content, and skips ids ModManager cannot
    /// resolve. It then caches the result and refreshes every control, so the biome range reflects
    /// the mods.
    /// </summary>
    void RefreshModContent()
    {
        CoreManager.instance.activeMapGenerationSpec = CoreManager.instance.defaultMapGenerationSpec;

        foreach (var activeModId in ProjectRomeUser.me.GetLastSelectedCreateMapModIds())
        {
            var mod = ResourceSingleton<ModManager>.Instance.GetMod(activeModId);
            if (mod != null)
            {
                mod.ProcessMapGenerationContent();
            }
        }

        mapGenerationSpec = CoreManager.instance.activeMapGenerationSpec;

        RefreshAll();
    }

    /// <summary>
    /// Covers every control with a Refresh method except size, terrain type and mod count, which
    /// callers refresh separately.
    /// </summary>
    void RefreshAll()
    {
        RefreshSeed();
        RefreshHeight();
        RefreshBiome();
        RefreshWater();
        RefreshNaturalResources();
        RefreshTrees();
        RefreshFish();
    }

    /// <summary>
    /// Order matters: the selected mods are verified before RefreshModContent reads them, the spec
    /// is rebuilt before RefreshAll reads it for the biome controls, and the seed check runs before
    /// the final refresh so the restored seed is shown.
    /// </summary>
    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        ProjectRomeUser.me.VerifyLastSelectedCreateMapMods();

        terrainFlatTgl.isOn = CoreManager.instance.scenarioCreationSettings.terrainType == ScenarioCreationSettings.TerrainType.Flat;
        terrainRandomTgl.isOn = CoreManager.instance.scenarioCreationSettings.terrainType == ScenarioCreationSettings.TerrainType.Random;

        RefreshTerrainType();
     
        // Reapplies the height of the remembered table index, so the scenario settings and the
        // height label agree on open.
        CoreManager.instance.scenarioCreationSettings.terrainStartHeight = startHeights[currentStartHeightId].height;

        RefreshSize();
        RefreshModContent();

        // A seed of 0 counts as unset.
        if (CoreManager.instance.scenarioCreationSettings.seed == 0)
        {
            DoGenSeed();
        }

        RefreshAll();
        RefreshMods();
        return base.ProcessOpen(parameters);
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    public void ClickClose()
    {
        DoClose();
    }

    /// <summary>
    /// When both toggles change together, only the one turned on sets the terrain type; the off
    /// event returns early.
    /// </summary>
    public void ClickToggleFlat(bool isOn)
    {
        if (!isOn)
        {
            return;
        }

        SetTerrainType(ScenarioCreationSettings.TerrainType.Flat);
    }

    public void ClickToggleRandom(bool isOn)
    {
        if (!isOn)
        {
            return;
        }

        SetTerrainType(ScenarioCreationSettings.TerrainType.Random);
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

    public void ClickNewSeed()
    {
        DoGenSeed();
    }

    public void ClickIncHeight()
    {
        DoIncHeight();
    }

    public void ClickDecHeight()
    {
        DoDecHeight();
    }

    public void ClickIncWater()
    {
        DoIncWater();
    }

    public void ClickDecWater()
    {
        DoDecWater();
    }

    public void ClickIncNaturalResources()
    {
        DoIncNaturalResources();
    }

    public void ClickDecNaturalResources()
    {
        DoDecNaturalResources();
    }

    public void ClickIncTrees()
    {
        DoIncTrees();
    }

    public void ClickDecTrees()
    {
        DoDecTrees();
    }

    public void ClickIncFish()
    {
        DoIncFish();
    }

    public void ClickDecFish()
    {
        DoDecFish();
    }

    /// <summary>
    /// The overlay's close callback rebuilds the spec and the mod count, since the mod selection
    /// may have changed while it was open.
    /// </summary>
    public void ClickChooseMods()
    {
        MiroRix.UI.WindowManager.instance.OpenWindowOverlay<ModBrowserWindow>(new ModBrowserWindow.ModBrowserWindowParams()
        {
            sourceType = ModBrowserWindow.SourceType.NewScenario,
            pageMode = ModBrowserWindow.PageMode.ChooseActive,
            closeFunc = () =>
            {
                RefreshModContent();
                RefreshMods();
            }
        });
    }

    public void ClickIncBiome()
    {
        DoIncBiome();
    }

    public void ClickDecBiome()
    {
        DoDecBiome();
    }

    /// <summary>
    /// Creates the scenario at once; DoCreateRandomMap goes straight to ConfirmDoCreateRandomMap
    /// with no prompt in between.
    /// </summary>
    public void ClickCreateScenario()
    {
        DoCreateRandomMap();
    }
}

/// <summary>
/// Pairs a StartHeightID, used for the displayed name, with the terrain height sent to the scenario
/// settings and GameSettings.
/// </summary>
public class StartHeight {
    public StartHeightID startHeightId;
    public int height;
}
