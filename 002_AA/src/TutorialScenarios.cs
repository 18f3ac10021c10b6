/*
 * Builds the data for the guided tutorial scenarios A, B, C and D, and registers creators in
 * TutorialManager2.tutorials. Tutorial2, Tutorial3 and Tutorial4 register themselves through
 * Unity's RuntimeInitializeOnLoadMethod hook. Each Create call assembles a fresh TutorialBase
 * whose segments list holds the steps in play order. Each segment carries a dialogue ID,
 * objectives made of requirements, an optional camera focus, start and advance action lists, and
 * flags. Tutorial5 and Tutorial2 set nextScenarioId, chaining A to B and B to C, while only
 * Tutorial2 also fills lockedTechHash and hiddenBuildingsHash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial2 : TutorialCreator {
	/// <summary>
	/// Unity calls this static method on its own at runtime startup, so the registration needs no
	/// scene object or component.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit(){
		// One shared Tutorial2 instance is stored under SCENARIO_B; since the data is built inside
		// Create, each Create call still yields a separate TutorialBase.
		TutorialManager2.tutorials.Add (ScenarioID.SCENARIO_B,new Tutorial2());
	}

	/// <summary>
	/// A new TutorialBase and new lists are built on every call, so changes a caller makes to the
	/// returned sets or segments never carry over to the next call.
	/// </summary>
	public override TutorialBase Create(){
		var tutorial = new TutorialBase ();
		tutorial.scenarioId = ScenarioID.SCENARIO_B;

		// Chains this scenario to C; C and D leave nextScenarioId at _NO_SCENARIO, the
		// TutorialBase default, so the chain ends there.
		tutorial.nextScenarioId = ScenarioID.SCENARIO_C;

		// Research kept unavailable for this scenario, grouped by research line; this set replaces
		// the field's initial empty set.
		tutorial.lockedTechHash = new HashSet<TechID>{ 
			TechID.BOAT_BUILDING_1,
			TechID.BOAT_BUILDING_2,
			TechID.STEAM_ENGINE_1,
			TechID.STEAM_ENGINE_2,
			TechID.CONSTRUCTION_3,
			TechID.GLASS_MAKING_1,
			TechID.SCAFFOLDING_2,
			TechID.SCAFFOLDING_3,
			TechID.CONSTRUCTION_INDUSTRIAL,
			TechID.BRICKWORK_1,
			TechID.LAND_ROUTES_BRICK,
			TechID.CONSTRUCTION_SPEED_2,
			TechID.CONSTRUCTION_SPEED_3,
			TechID.MINING_SPEED_3,
			TechID.COPPICING_3,
			TechID.AGRICULTURE_1,
			TechID.BREAD_MAKING_1,
			TechID.BEER_MAKING_1,

			TechID.PRINTING_1,
			TechID.PRINTING_2,
			TechID.PRINTING_1a,
			TechID.PRINTING_2a,

			TechID.ENGINEERING_1,
			TechID.ENGINEERING_2,

			TechID.RESEARCH_SPEED_2,
			TechID.RESEARCH_SPEED_3,

			TechID.ARROWS_1,
			TechID.ARROWS_2,
			TechID.ARROWS_3,

			TechID.ARMOUR_1,
			TechID.ARMOUR_2,
			TechID.ARMOUR_3,

			TechID.REPAIR_1,
			TechID.REPAIR_2,
			TechID.REPAIR_3,

			TechID.CANNONBALL_DAMAGE_1,
			TechID.CANNONBALL_DAMAGE_2,
			TechID.CANNONBALL_DAMAGE_3,

			TechID.MINING_2,
			TechID.MINING_SPEED_2,
			TechID.COPPICING_2,
		};
		
		// Buildings hidden for this scenario; the steps below change building availability further
		// through DisableBuildings, AddSheepFarmToVisibleBuildingsHash and EnableAllBuildings
		// actions.
		tutorial.hiddenBuildingsHash = new HashSet<BuildingID>{ 
			BuildingID.Monument,
			BuildingID.Monument_Medium,
			BuildingID.Monument_Large,
			
			BuildingID.Space_Port,
			BuildingID.Small_Train_Station,	
			BuildingID.Harbour,
			BuildingID.Boat_Yard,
			
			BuildingID.Cow_Farm,
			BuildingID.Wheat_Farm,
			
			BuildingID.Flour_Mill,
			BuildingID.Bakery,
			BuildingID.Brewery,
			
			BuildingID.Printing_Press,
			BuildingID.Paper_Mill,
			
			BuildingID.Tannery,
			BuildingID.Weaponsmith,
			
			BuildingID.Steel_Mill,
			BuildingID.Glassworks,
			BuildingID.Brickyard,
			BuildingID.Harbour_Large,
			BuildingID.Storehouse_Large,	
			
			BuildingID.Cocoa_Farm,
			BuildingID.Chocolate_Factory,	
		};
		
		// Steps run in list order, so inserting one shifts every later step; the numeric comments
		// below count the welcome step as 1.
		tutorial.segments = new List<TutorialSegment>{
			new TutorialSegment{
				// Opening step with no objectives given; its start actions list DisableBuildings
				// ahead of T2_Init.
				dialogueId = TutorialDialogueID.T2_Welcome,
				startActions = new List<TutorialActionType>{
					TutorialActionType.DisableBuildings,TutorialActionType.T2_Init,
				},
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_BuildSheepFarm,
				objectives = new List<GameObjective>{
					new GameObjective{
						// This step also sets a camera focus tile and facing, and its action lists
						// come in pairs: DisableBuildings and SetHighlightBuildLocation on start
						// are matched by EnableAllBuildings and ClearHighlightBuildLocation on
						// advance.
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement{ type = Requirement.Type.Has_Buildings, targetId = 21, amount = 1},
						},
					}
				},
				focusCoords = new List<FloorIntVector2>{ new FloorIntVector2(123,131) },
				focusRotation = FloorIntVector2.EAST,
				startActions = new List<TutorialActionType>{
					TutorialActionType.DisableBuildings,
					TutorialActionType.AddSheepFarmToVisibleBuildingsHash,
					TutorialActionType.SetHighlightBuildLocation,
				},
				advanceActions = new List<TutorialActionType>{
					TutorialActionType.EnableAllBuildings,
					TutorialActionType.ClearHighlightBuildLocation,
					TutorialActionType.ReturnToSelectMode
				},
				isAutoAdvance = true
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_ConnectSheepFarm,
				objectives = new List<GameObjective>{
					new GameObjective{
						// A single default-constructed Requirement, with type, targetId and amount
						// all left at their defaults; the same form recurs in later steps.
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement(),
						},
					}
				},
				isAutoAdvance = true
			},
			//4
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_BuildSheepFarm2,
				objectives = new List<GameObjective>{
					new GameObjective{
						// Uses Has_Constructed_Buildings on the same targetId 21 as the earlier
						// Has_Buildings step, so the two steps check different requirement types
						// on one target.
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement{ type = Requirement.Type.Has_Constructed_Buildings, targetId = 21, amount = 1},
						},
					}
				},
				isAutoAdvance = true
			},
			//5
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_CreateSheepFarmFields,
				objectives = new List<GameObjective>{
					new GameObjective{
						// Unlike the building steps, where amount is 1, this requirement asks for
						// amount 50 on targetId 3.
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement{ type = Requirement.Type.Has_Sheep_Fields, targetId = 3, amount = 50},
						},
					}
				},
				isAutoAdvance = true
			},
			//6
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_CreateSheepFarmFields3_Updated,
				objectives = new List<GameObjective>{
				}
			},
			//7
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_SoloInstructionsB1,
				objectives = new List<GameObjective>{
					new GameObjective{
						// From here until step 10, steps leave isAutoAdvance unset, and this one
						// opens with the PromptMissionInfoButton action.
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement(),
						},
					},
				},
				startActions = new List<TutorialActionType>{
					TutorialActionType.PromptMissionInfoButton
				},
			},
			//8
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_SoloInstructionsB2,
				objectives = new List<GameObjective>{
				}
			},
			//9
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_SoloInstructionsB3,
				objectives = new List<GameObjective>{
					new GameObjective{
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement(),
						},
					},
				},
				startActions = new List<TutorialActionType>{
					TutorialActionType.PromptAdvisorButton
				},
			},
			//10
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_SoloInstructionsB4,
				objectives = new List<GameObjective>{
					new GameObjective{
						// Tech_Researched sets only targetId 50, so amount keeps its default; this
						// is the only step in this scenario marked both isHideable and
						// isAutoAdvance.
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement{ type = Requirement.Type.Tech_Researched, targetId = 50},
						},
					},
				},
				isHideable = true,
				isAutoAdvance = true
			},
			//11
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_OnResearchComplete2a,
				objectives = new List<GameObjective>{
				},
				startActions = new List<TutorialActionType>{
					TutorialActionType.ShowMainDialogue
				},
			},
			//12
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_OnResearchComplete2b,
				objectives = new List<GameObjective>{
				}
			},
			//13
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_OnResearchComplete2c,
				objectives = new List<GameObjective>{
					new GameObjective{
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement(),
						},
					},
				},
				isHideable = true,
			},
			//14
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T2_TutorialComplete,
				objectives = new List<GameObjective>{
				},
				isHideable = true,
			},
		};

		return tutorial;
	}

}

public class Tutorial3 : TutorialCreator {
	[RuntimeInitializeOnLoadMethod]
	static void OnInit(){
		TutorialManager2.tutorials.Add (ScenarioID.SCENARIO_C, new Tutorial3());
	}

	/// <summary>
	/// Two hideable steps: a welcome with one default requirement, then T3_FakeEnd with no
	/// objectives; nextScenarioId stays at _NO_SCENARIO.
	/// </summary>
	public override TutorialBase Create(){
		var tutorial = new TutorialBase ();
		tutorial.scenarioId = ScenarioID.SCENARIO_C;
		
		tutorial.segments = new List<TutorialSegment>{
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T3_Welcome,
				objectives = new List<GameObjective>{
					new GameObjective{
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement(),
						},
					}
				},
				isHideable = true,
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T3_FakeEnd,
				objectives = new List<GameObjective>{
				},
				isHideable = true
			},
		};
		
		return tutorial;
	}
}

public class Tutorial4 : TutorialCreator {
	[RuntimeInitializeOnLoadMethod]
	static void OnInit(){
		TutorialManager2.tutorials.Add (ScenarioID.SCENARIO_D, new Tutorial4());
	}
	
	/// <summary>
	/// Same two-step shape as Tutorial3, reusing the T3_FakeEnd dialogue as its closing step, but
	/// registered under SCENARIO_D.
	/// </summary>
	public override TutorialBase Create(){
		var tutorial = new TutorialBase ();
		tutorial.scenarioId = ScenarioID.SCENARIO_D;
		
		tutorial.segments = new List<TutorialSegment>{
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T4_Intro,
				objectives = new List<GameObjective>{
					new GameObjective{
						dialogueId = TutorialDialogueID._Empty,
						requirements = new List<Requirement>{
							new Requirement(),
						},
					}
				},
				isHideable = true,
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T3_FakeEnd,
				objectives = new List<GameObjective>{
				},
				isHideable = true
			},
		};
		
		return tutorial;
	}
}

//Build Road Tutorial
public class Tutorial5 : TutorialCreator {
	[RuntimeInitializeOnLoadMethod]
	static void OnInit(){
	}
	
	public override TutorialBase Create(){
		var tutorial = new TutorialBase ();
		// Builds SCENARIO_A and chains it to SCENARIO_B, which in turn chains to C, giving the
		// order A, B, C.
		tutorial.scenarioId = ScenarioID.SCENARIO_A;

		tutorial.nextScenarioId = ScenarioID.SCENARIO_B;
		
		tutorial.segments = new List<TutorialSegment>{
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Intro,
				objectives = new List<GameObjective>{
				},
				startActions = new List<TutorialActionType>{
					TutorialActionType.T5_Init,
				}
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Build_Road1,
				objectives = new List<GameObjective>{
					new GameObjective{
						// Unlike the Tutorial2 objectives, which name _Empty, this objective sets
						// no dialogueId, so that field keeps the GameObjective default.
						requirements = new List<Requirement>{
							new Requirement()
						}
					}
				}
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Build_Road2,
				objectives = new List<GameObjective>{
					new GameObjective{
						// Road_Count is given only amount 3; targetId is left at its default.
						requirements = new List<Requirement>{
							new Requirement{type = Requirement.Type.Road_Count, amount = 3}
						}
					}
				},
				startActions = new List<TutorialActionType>{
					TutorialActionType.ShowBottomRightUI,
				},
				advanceActions = new List<TutorialActionType>{
					TutorialActionType.ReturnToSelectMode,
				},
				isAutoAdvance = true,
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Build_Road2_Complete,
				objectives = new List<GameObjective>{
				}
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Build_Residence,
				objectives = new List<GameObjective>{
					new GameObjective{
						// One objective holding two requirements, on targetIds 41 and 19, each
						// with amount 1.
						requirements = new List<Requirement>{
							new Requirement{ type = Requirement.Type.Has_Constructed_Buildings, targetId = 41, amount = 1},
							new Requirement{ type = Requirement.Type.Has_Constructed_Buildings, targetId = 19, amount = 1},
						},
					},
				},
				isAutoAdvance = true
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Build_Residence_Complete,
				objectives = new List<GameObjective>{
				}
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Build_Residence_Complete2,
				objectives = new List<GameObjective>{
					new GameObjective{
						requirements = new List<Requirement>{
							new Requirement(),
						},
					},
				},
				isHideable = true,
			},
			new TutorialSegment{
				dialogueId = TutorialDialogueID.T5_Build_Residence_Complete2,
				objectives = new List<GameObjective>{
				},
				isHideable = true,
			},
		};
		
		return tutorial;
	}
}
