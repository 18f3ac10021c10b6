/*
 * Configures the market: per-item starting prices, a commission rate, trader reputation levels
 * and, for each reputation level, the contract parameters on offer. The constructor fills the
 * fixed tables and Init adds the item prices and reputation levels, so reputationLevels stays null
 * until Init or Deserialise sets it. The same object can be exported as indented JSON, described
 * by a generated JSON schema, or encoded to bytes with DataEncoder, and each of these routes
 * carries a different subset of the fields.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Schema.Generation;

public class MarketInfo : ISerialisable {
    public Dictionary<ItemID, MarketItemInfo> itemInfoDict;

    /// <summary>
    /// Active contract amount per age, rising by one per level from 2 at LEVEL_1 to 6 at LEVEL_5;
    /// left out of JSON but included in the binary form.
    /// </summary>
    [JsonIgnore]
    public Dictionary<Age, int> activeContractAmountAgeDict;

    public float defaultCommissionPercent;
    /// <summary>
    /// At 0.25 reputation per dollar, $400 yields 100 reputation, which matches the dollar figures
    /// noted on the thresholds in Init.
    /// </summary>
    public float reputationPerDollar;
    public List<TraderReputationLevelInfo> reputationLevels;
    [JsonIgnore]
    public Dictionary<TraderReputation, TraderReputationMarketContractInfo> contractItemsTraderReputationDict;

    //////

    public MarketInfo() {
        this.itemInfoDict = new Dictionary<ItemID, MarketItemInfo>(ItemIDComparer.instance);

        this.activeContractAmountAgeDict = new Dictionary<Age, int>(new AgeComparer()) {
            { Age.LEVEL_1, 2 },
            { Age.LEVEL_2, 3 },
            { Age.LEVEL_3, 4 },
            { Age.LEVEL_4, 5 },
            { Age.LEVEL_5, 6 },
        };

        this.defaultCommissionPercent = 0.5f;

        this.reputationPerDollar = 0.25f;

        // LEVEL_3 and LEVEL_4 set no minLength or maxLength, so those keep the type's default
        // values, and BEER, CANNONBALLS and STEEL appear in both of their lists. The difficulty
        // and amount ranges rise with each level; for example, amounts run from 5 to 20 at LEVEL_1
        // and from 70 to 100 at LEVEL_4.
        this.contractItemsTraderReputationDict = new Dictionary<TraderReputation, TraderReputationMarketContractInfo>(new TraderReputationComparer()) {
            { TraderReputation.LEVEL_1, new TraderReputationMarketContractInfo() {
                itemTypeIds = new List<ItemID>() { ItemID.LOGS, ItemID.FISH, ItemID.STONE, ItemID.PLANKS },
                minDifficulty = 1,
                maxDifficulty = 5,
                minAmount = 5,
                maxAmount = 20,
                minLength = 8,
                maxLength = 12,
                reputationRewardFactor = 2,
            } },
            { TraderReputation.LEVEL_2, new TraderReputationMarketContractInfo() {
                itemTypeIds = new List<ItemID>() { ItemID.IRON, ItemID.LEATHER_GARMENTS, ItemID.TOOLS, ItemID.BOOKS, ItemID.ARROWS, ItemID.BREAD },
                minDifficulty = 10,
                maxDifficulty = 25,
                minAmount = 20,
                maxAmount = 40,
                minLength = 8,
                maxLength = 14,
                reputationRewardFactor = 3,
            } },
            { TraderReputation.LEVEL_3, new TraderReputationMarketContractInfo() {
                itemTypeIds = new List<ItemID>() { ItemID.BEER, ItemID.CANNONBALLS, ItemID.STEEL },
                minDifficulty = 30,
                maxDifficulty = 50,
                minAmount = 20,
                maxAmount = 60,
                reputationRewardFactor = 4,
            } },
            { TraderReputation.LEVEL_4, new TraderReputationMarketContractInfo() {
                itemTypeIds = new List<ItemID>() { ItemID.GOLD, ItemID.BEER, ItemID.CANNONBALLS, ItemID.STEEL },
                minDifficulty = 60,
                maxDifficulty = 100,
                minAmount = 70,
                maxAmount = 100,
                reputationRewardFactor = 5,
            } },
        };
    }

    /// <summary>
    /// Uses Add rather than the indexer, so calling Init a second time on the same instance throws
    /// at the first duplicate key, BOOKS.
    /// </summary>
    public void Init() {
        this.itemInfoDict.Add(ItemID.BOOKS, new MarketItemInfo() { startingPrice = 14f });
        this.itemInfoDict.Add(ItemID.CLAY, new MarketItemInfo() { startingPrice = 4f });
        this.itemInfoDict.Add(ItemID.COAL, new MarketItemInfo() { startingPrice = 4f });
        this.itemInfoDict.Add(ItemID.GLASS, new MarketItemInfo() { startingPrice = 18f });
        this.itemInfoDict.Add(ItemID.GOLD, new MarketItemInfo() { startingPrice = 8f });
        this.itemInfoDict.Add(ItemID.IRON, new MarketItemInfo() { startingPrice = 6f });
        this.itemInfoDict.Add(ItemID.IRON_ORE, new MarketItemInfo() { startingPrice = 4f });
        // LOGS is the only item priced below 1.
        this.itemInfoDict.Add(ItemID.LOGS, new MarketItemInfo() { startingPrice = 0.2f });
        this.itemInfoDict.Add(ItemID.QUARTZ, new MarketItemInfo() { startingPrice = 8f });
        this.itemInfoDict.Add(ItemID.SALT, new MarketItemInfo() { startingPrice = 8f });
        this.itemInfoDict.Add(ItemID.STEEL, new MarketItemInfo() { startingPrice = 16f });
        this.itemInfoDict.Add(ItemID.STONE, new MarketItemInfo() { startingPrice = 1f });
        this.itemInfoDict.Add(ItemID.TOOLS, new MarketItemInfo() { startingPrice = 8f });

        // Thresholds are cumulative: each step adds ten times the previous step (100, then +1000,
        // +10000, +100000). Dividing a threshold by reputationPerDollar gives the dollar figure in
        // its comment, for example 1100 / 0.25 = 4400.
        this.reputationLevels = new List<TraderReputationLevelInfo>() {
            new TraderReputationLevelInfo() {
                // The entry level needs no reputation and sets no allowance increase or benefit
                // text.
                reputation = TraderReputation.LEVEL_1,
                amount = 0,
            },
            new TraderReputationLevelInfo() {
                reputation = TraderReputation.LEVEL_2,
                amount = 100, // $400
                tradeTerminalAllowanceIncrease = 1,
                benefitDescrStr = "TraderReputationReward",
            },
            new TraderReputationLevelInfo() {
                reputation = TraderReputation.LEVEL_3,
                amount = 1100, // $4,400
                tradeTerminalAllowanceIncrease = 1,
                benefitDescrStr = "TraderReputationReward",
            },
            new TraderReputationLevelInfo() {
                reputation = TraderReputation.LEVEL_4,
                amount = 11100, // $44,400
                tradeTerminalAllowanceIncrease = 1,
                benefitDescrStr = "TraderReputationReward",
            },
            new TraderReputationLevelInfo() {
                reputation = TraderReputation.LEVEL_5,
                amount = 111100, // $444,400
                tradeTerminalAllowanceIncrease = 1,
                benefitDescrStr = "TraderReputationReward",
            },
        };
    }

    //////
    //////

    public string Export() {
        // Newtonsoft skips the JsonIgnore fields, so the per-age contract amounts and the
        // per-reputation contract table are absent from the exported text.
        return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    public JSchema GenerateSchema() {
        JSchemaGenerator gen = new JSchemaGenerator();
        // The schema is generated from the type rather than from this instance, so it does not
        // depend on Init having run.
        JSchema schema = gen.Generate(typeof(MarketInfo));

        return schema;
    }

    //////

    public int Serialise(byte[] buffer, int offset) {
        // Writes prices, commission, reputation levels, the contract table and then the per-age
        // amounts. Deserialise reads the same five in the same order, with no version checks, and
        // replaces the constructor's tables with the decoded ones.
        offset = DataEncoder.Encode(this.itemInfoDict, buffer, offset);

        offset = DataEncoder.Encode(this.defaultCommissionPercent, buffer, offset);

        offset = DataEncoder.EncodeList<TraderReputationLevelInfo>(this.reputationLevels, buffer, offset);
        offset = DataEncoder.Encode(this.contractItemsTraderReputationDict, buffer, offset);

        offset = DataEncoder.Encode(this.activeContractAmountAgeDict, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.itemInfoDict, buffer, offset);

        offset = DataEncoder.Decode(out this.defaultCommissionPercent, buffer, offset);

        offset = DataEncoder.DecodeList<TraderReputationLevelInfo>(out this.reputationLevels, buffer, offset);
        offset = DataEncoder.Decode(out this.contractItemsTraderReputationDict, buffer, offset);

        offset = DataEncoder.Decode(out this.activeContractAmountAgeDict, buffer, offset);

        return offset;
    }
}
