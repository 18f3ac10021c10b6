/*
 * Carries the outcome of a placement validity check: the result type, its coordinate, and optional
 * details such as a blocking entity uid, a land route type, a height, layer adjustments, layers
 * and a building for plural naming. GetDescription turns these into display text. Reset returns
 * the object to its empty state so that one instance can be reused, as with
 * ReusableData.tempValidityResult.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValidityResult {
    public ValidityResultType type;
    public FloorIntVector2 coord;
    public int entityUId = -1;
    public LandRouteID landRouteTypeId = LandRouteID._None;
    public int resultHeight = -1;
    public List<FloorTileLayerAdjustment> layerAdjustments = new List<FloorTileLayerAdjustment>();
    public List<FloorTileLayer> layers = new List<FloorTileLayer>();
    public BuildingID pluralBuildingId;

    public string GetDescription() {
        // With dev tools on, returns the raw type text, coordinate and entity uid instead of the
        // filled-in message.
        if (ResourceSingleton<DevTools>.Instance.isOn) {
            return "[" + this.coord.ToString() + "]:" + (Lexicon.GetBuildingPlacementValidityResultType(this.type)
                + "," + this.coord.ToString() + "," + this.entityUId).ParseGameText();
        }

        // Fills the message with Replace0. An entity uid wins: a rock or track name for those
        // kinds, the entity's own name otherwise, or Unknown when no entity is found for the uid.
        // Without a uid, a land route other than _None or _INTERNAL supplies the name. A plural
        // building name is filled in after that.
        string letter = Lexicon.GetBuildingPlacementValidityResultType(this.type);
        if (this.entityUId > -1) {
            Entity entity = Game.instance.GetEntityByUId<Entity>(this.entityUId);
            if (entity != null) {
                if (entity is Mountain) {
                    letter = letter.Replace0(I2.Loc.LocalizationManager.GetTranslation("Flora_Generic_Rock"));
                }
                else if (entity is Track) {
                    letter = letter.Replace0(I2.Loc.LocalizationManager.GetTranslation("Track_0_Name"));
                } else {
                    letter = letter.Replace0(entity.GetName());
                }
            } else {
                letter = letter.Replace0("Unknown");
            }
        }
        else if (this.landRouteTypeId != LandRouteID._None 
            && this.landRouteTypeId != LandRouteID._INTERNAL) {
            letter = letter.Replace0(this.landRouteTypeId.ToName().ToLower());
        }

        if (this.pluralBuildingId != BuildingID.None) {
            letter = letter.Replace0(Lexicon.GetPluralName(this.pluralBuildingId));
        }

        return letter.ParseGameText();
    }

    public void Reset() {
        this.type = ValidityResultType.None;
        this.coord = FloorIntVector2.ZERO;
        this.entityUId = -1;
        this.landRouteTypeId = LandRouteID._None;
        this.resultHeight = -1;
        // Each layer adjustment is released, walking from the end, before the list is emptied.
        int i = this.layerAdjustments.Count;
        while (i-- > 0) {
            this.layerAdjustments[i].Release();
        }
        this.layerAdjustments.Clear();
        this.layers.Clear();
        this.pluralBuildingId = BuildingID.None;
    }
}
/// <summary>
/// Compares result types by value and uses the underlying int as the hash.
/// </summary>
public class ValidityResultTypeComparer : IEqualityComparer<ValidityResultType> {
    public static ValidityResultTypeComparer instance = new ValidityResultTypeComparer();
    public bool Equals(ValidityResultType x, ValidityResultType y) {
        return x == y;
    }
    public int GetHashCode(ValidityResultType x) {
        return (int)x;
    }
}
