/*
 * Holds the data model behind each tutorial scenario and the abstract creator type that builds it.
 * TutorialBase keeps the scenario's segments, its visible items, categories and buildings, its
 * hidden buildings, locked research, allowed building stacks and the next scenario. It writes
 * these fields into a byte buffer and reads them back in the same order, each call returning the
 * advanced offset so that calls chain through one buffer. TutorialDialogueIDComparer supplies
 * equality and hashing for TutorialDialogueID keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;




/// <summary>
/// Equality is plain enum comparison and the hash is the underlying integer, so IDs that compare
/// equal always hash equal.
/// </summary>
public class TutorialDialogueIDComparer: IEqualityComparer<TutorialDialogueID>{
	public bool Equals(TutorialDialogueID x, TutorialDialogueID y){
		return x == y;
	}
	public int GetHashCode(TutorialDialogueID x){
		return (int)x;
	}
	
	public static TutorialDialogueIDComparer instance = new TutorialDialogueIDComparer();
}

public class TutorialBase : ISerialisable{
	
	public ScenarioID scenarioId;
	public List<TutorialSegment> segments;
	
	public HashSet<ItemID> visibleItemHash = new HashSet<ItemID>(new ItemIDComparer());
	public List<ItemSpecGroup> visibleItemSpecGroups = new List<ItemSpecGroup>();
	public HashSet<Item.Category> visibleItemCategoriesHash = new HashSet<Item.Category>(new ItemCategoryComparer());
	
	public HashSet<BuildingID> visibleBuildingsHash = new HashSet<BuildingID>(new BuildingIDComparer());
	public HashSet<BuildingID> hiddenBuildingsHash= new HashSet<BuildingID>(new BuildingIDComparer());
	
	public HashSet<TechID> lockedTechHash = new HashSet<TechID>(new TechIDComparer());
	
	public List<BuildingStack> allowedBuildingStacks = new List<BuildingStack>();
	
	/// <summary>
	/// Tutorial3 and Tutorial4 keep this default because they assign no next scenario.
	/// </summary>
	public ScenarioID nextScenarioId = ScenarioID._NO_SCENARIO;
	
	#region Serialization
	public int Serialise(byte[] buffer, int offset){
		offset = DataEncoder.Encode(scenarioId, buffer, offset);
		offset = DataEncoder.Encode (visibleItemHash, buffer, offset);
		offset = DataEncoder.EncodeList (visibleItemSpecGroups,buffer, offset);
		offset = DataEncoder.Encode (visibleItemCategoriesHash, buffer, offset);
		offset = DataEncoder.Encode (visibleBuildingsHash, buffer, offset);
		offset = DataEncoder.Encode (hiddenBuildingsHash, buffer, offset);
		offset = DataEncoder.Encode (lockedTechHash, buffer, offset);
		
		offset = DataEncoder.EncodeList (allowedBuildingStacks,buffer,offset);
		
		offset = DataEncoder.EncodeList (allowedBuildingStacks,buffer,offset);
		
		offset = DataEncoder.EncodeList (segments, buffer, offset);
		offset = DataEncoder.Encode (nextScenarioId, buffer, offset);
		return offset;
	}
	
	/// <summary>
	/// Reads fields in the order Serialise writes them. When currentBundleVersion is below 261 or
	/// 273, the matching read is skipped, so hiddenBuildingsHash or lockedTechHash keeps its
	/// initial empty set. Below 390, allowedBuildingStacks keeps the only list decoded for it.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset){
		offset = DataEncoder.Decode (out ScenarioID sId, buffer, offset);
		scenarioId = sId;
		offset = DataEncoder.Decode (out visibleItemHash, buffer, offset);
		offset = DataEncoder.DecodeList (out visibleItemSpecGroups, buffer, offset);
		offset = DataEncoder.Decode (out visibleItemCategoriesHash, buffer, offset);
		offset = DataEncoder.Decode (out visibleBuildingsHash, buffer, offset);
		
		if(Game.instance.currentBundleVersion >= 261){
			offset = DataEncoder.Decode (out hiddenBuildingsHash, buffer, offset);
		}
		UnityEngine.Debug.Log("----Game.instance.currentBundleVersion:" + Game.instance.currentBundleVersion.ToString()); 
		if(Game.instance.currentBundleVersion >= 273){
			offset = DataEncoder.Decode (out lockedTechHash, buffer, offset);
		}
		offset = DataEncoder.DecodeList (out allowedBuildingStacks,buffer,offset);
		
		if(Game.instance.currentBundleVersion >= 390){
			offset = DataEncoder.DecodeList (out allowedBuildingStacks,buffer,offset);
		}
		
		offset = DataEncoder.DecodeList (out segments, buffer, offset);
		offset = DataEncoder.Decode (out ScenarioID nsId, buffer, offset);
		nextScenarioId = nsId;
		return offset;
	}
	#endregion
	
}

public abstract class TutorialCreator{
	
	public abstract TutorialBase Create();
}
