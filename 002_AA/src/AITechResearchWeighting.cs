/// <summary>
/// Scores one tech for AI research. Process rebuilds priority from the tech's category, the
/// player's produced items and researched techs, the scenario difficulty and, for boat building,
/// the boat-building job's coast coordinates. The player is not saved and is set again by
/// OnPostDeserialise.
/// </summary>
public class AITechResearchWeighting : ISerialisable {
    private Player player;
    public TechID techTypeId;
    public int priority;
    private ScenarioDifficulty difficulty;

    public void OnCreation(Player player, ScenarioDifficulty difficulty, TechID techTypeId) {
        this.player = player;
        this.difficulty = difficulty;
        this.techTypeId = techTypeId;
    }

    public void OnPostDeserialise(Player player) {
        this.player = player;
    }

    public override string ToString() {
        return string.Format("AITechResearchWeighting - [{0}] priority:{1}", this.techTypeId, this.priority);
    }
    public void Process(AI2LogicData logicData) {
        TechInfo techInfo = this.techTypeId.ToInfo();
        // The reset means no score carries over from an earlier call; unlisted categories score 0.
        this.priority = 0;
        switch (techInfo.category) {
        // Construction techs score 70, construction-speed techs drop to 15, and STONEMASONRY_1
        // gets 5 more.
        case TechCategory.CONSTRUCTION:
            this.priority += 70;
            if (techInfo is ConstructionSpeedTechInfo) {
                this.priority -= 55;
            }
            if (this.techTypeId == TechID.STONEMASONRY_1) {
                this.priority += 5;
            }
            break;
        case TechCategory.TRANSPORTATION: {
                switch (this.techTypeId) {
                case TechID.LAND_ROUTES_STONE:
                    if (this.player.HasProducedItem(ItemID.STONE)) {
                        // Scores only once stone has been produced: 20, plus 5 per blocked road,
                        // plus 30 with CONSTRUCTION_MEDIEVAL. For example, 3 blocked roads with
                        // that tech give 20 + 15 + 30 = 65.
                        this.priority += 20 + player.blockedRoadsCount * 5; ;
                        if (this.player.HasResearchedTech(TechID.CONSTRUCTION_MEDIEVAL)) {
                            this.priority += 30;
                        }
                    }
                    break;
                case TechID.LAND_ROUTES_BRICK:
                    if (this.player.HasProducedItem(ItemID.BRICKS)) {
                        this.priority += 10;
                    }
                    break;
                case TechID.BOAT_BUILDING_1: {
                        // Scores 70 once the job has any coast coordinates. Transport techs not
                        // listed here score 0.
                        AI2CheckBoatBuildingsJob job = logicData.GetJob<AI2CheckBoatBuildingsJob>(AI2Job.Type.CheckBoatBuildings);
                        if (job.coastCoords.Count > 0) {
                            this.priority += 70;
                        }
                        break;
                    }
                }
            }
            break;
        case TechCategory.MINING:
            switch (this.techTypeId) {
            // MINING_1 scores 25, or 65 with CONSTRUCTION_MEDIEVAL; MINING_2 scores 60; other
            // mining techs score 0.
            case TechID.MINING_1:
                this.priority += 25;
                if (this.player.HasResearchedTech(TechID.CONSTRUCTION_MEDIEVAL)) {
                    this.priority += 40;
                }
                break;
            case TechID.MINING_2:
                this.priority += 60;
                break;
            }
            break;
        case TechCategory.MILITARY:
            // The medieval check comes first, so a player with CONSTRUCTION_MEDIEVAL never reaches
            // the industrial branch. Medieval gives 40 (100 for ARROWS_1); industrial alone gives
            // 50 (110 for CANNONBALL_DAMAGE_1). Tutorial or neither tech gives 0.
            if (this.player.HasResearchedTech(TechID.CONSTRUCTION_MEDIEVAL)) {
                if (this.difficulty != ScenarioDifficulty.Tutorial) {
                    this.priority += 40;
                    if (this.techTypeId == TechID.ARROWS_1) {
                        this.priority += 60;
                    }
                }
            }
            else if (this.player.HasResearchedTech(TechID.CONSTRUCTION_INDUSTRIAL)) {
                if (this.difficulty != ScenarioDifficulty.Tutorial) {
                    this.priority += 50;
                    if (this.techTypeId == TechID.CANNONBALL_DAMAGE_1) {
                        this.priority += 60;
                    }
                }
            }
            break;
        case TechCategory.AGRICULTURE:
            this.priority += 40;
            break;
        case TechCategory.zzz_MILITARY_DEFENCE:
        case TechCategory.FORESTRY:
        default:
            break;
        }
    }
    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.techTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.priority, buffer, offset);
        offset = DataEncoder.Encode(this.difficulty, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.techTypeId, buffer, offset);
        offset = DataEncoder.Decode(out this.priority, buffer, offset);
        // Saves from older bundles hold no difficulty, and then the field keeps its current value,
        // though Serialise always writes it.
        if (Game.instance.currentBundleVersion >= 507) {
            offset = DataEncoder.Decode(out this.difficulty, buffer, offset);
        }
        return offset;
    }
}
