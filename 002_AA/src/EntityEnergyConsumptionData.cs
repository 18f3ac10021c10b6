/*
 * Tracks a building's energy use: a chosen consumption rate scales a core demand into the energy
 * it asks for, and a supplied factor from 0 to 1 scales it back into a production factor.
 * SetEnergySuppliedFactor classifies the supply, raises change events and makes the building's
 * production data recompute its rates. A local rate can be locked by a user command and read
 * through GetLocalProductionRate until the same command releases it. The rate, supply factor,
 * supply state and core demand are saved, while energySupplied is recomputed after loading.
 */
using System;
using UnityEngine;

public class EntityEnergyConsumptionData : EntityDataComponent {
    /// <summary>
    /// Rate in force for demand and production.
    /// </summary>
    public ConsumptionRate consumptionRate;

    /// <summary>
    /// Value returned by GetLocalProductionRate while a lock is held.
    /// </summary>
    public ConsumptionRate localConsumptionRate;
    private bool isLocalProductionRateLock;
    /// <summary>
    /// Command that holds the local lock; null means unlocked.
    /// </summary>
    UserCommand unlockUserCommand;

    /// <summary>
    /// Share of demand met, expected between 0 and 1.
    /// </summary>
    public float energySuppliedFactor;
    /// <summary>
    /// Derived as demand times energySuppliedFactor; it is not saved.
    /// </summary>
    public float energySupplied;

    /// <summary>
    /// Set from energySuppliedFactor, using an approximate equality test against 1 and 0.
    /// </summary>
    public SupplyState supplyState;

    private Building building;

    /// <summary>
    /// Base demand before the rate multiplier; the value comes from info at creation, from the save
    /// on load, or from SetCoreEnergyDemand.
    /// </summary>
    public float coreEnergyDemand { get; private set; }

    /// <summary>
    /// Raised on every supply update with the new and the old production factor.
    /// </summary>
    public event Action<float, float> onEnergySupplyUpdated;

    /// <summary>
    /// Raised only when the supply state actually changes, with the old state first.
    /// </summary>
    public event Action<SupplyState, SupplyState> onEnergySupplyStateChanged;

    public event Action<ConsumptionRate> onConsumptionRateUpdated;

    /// <summary>
    /// The integer values drive the multipliers below, so their order matters.
    /// </summary>
    public enum ConsumptionRate : int {
        DISABLED = 0,
        HALF = 1,
        FULL = 2,
        OVERDRIVE = 3,
    }

    /// <summary>
    /// Persisted from version 85 onward.
    /// </summary>
    public enum SupplyState : int {
        NONE = 0,
        FULL_SUPPLY = 1,
        PARTIAL_SUPPLY = 2,
    }

    public EntityEnergyConsumptionData() {
        typeId = TypeID.Energy_Consumption;
    }

    public EntityEnergyConsumptionDataInfo GetInfo() {
        return GetInfo<EntityEnergyConsumptionDataInfo>();
    }

    public void OnCustomCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, System.Collections.Generic.List<FloorTileLayer> additionalBaseLayers, FloorTileLayer.OccupierType occupierType) {
    }

    /// <summary>
    /// building must be assigned before SetEnergySuppliedFactor, because that method reads
    /// building.productionData.
    /// </summary>
    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        building = entity as Building;
        coreEnergyDemand = GetInfo().energyDemand;

        // Outside normal play, the building draws nothing and counts as fully supplied.
        if (Game.instance.designMode != DesignMode.NONE) {
            coreEnergyDemand = 0;
            SetEnergySuppliedFactor(1);
        }
    }

    public override void OnPostDeserialise(Entity entity) {
        base.OnPostDeserialise(entity);
        building = entity as Building;
        // Rebuilds the unsaved supplied amount from the loaded rate, core demand and factor.
        energySupplied = GetEnergyDemand() * energySuppliedFactor;
    }

    /// <summary>
    /// Removes every onEnergySupplyUpdated subscriber before base teardown.
    /// </summary>
    public override void OnDestroy() {
        onEnergySupplyUpdated = null;
        base.OnDestroy();
    }

    public void SetCoreEnergyDemand(float coreEnergyDemand) {
        this.coreEnergyDemand = coreEnergyDemand;
    }

    public virtual float GetCoreEnergyDemand() {
        return coreEnergyDemand;
    }

    #region Consumption Rate

    /// <summary>
    /// Stores the local rate and the command that owns the lock.
    /// </summary>
    public void LockLocalProductionRate(ConsumptionRate localProductionRate, UserCommand userCommand) {
        localConsumptionRate = localProductionRate;
        unlockUserCommand = userCommand;
    }

    /// <summary>
    /// Releases the lock only for the command that took it; the stored local rate is left as it is.
    /// </summary>
    public void TryUnlockLocalProductionRate(UserCommand userCommand) {
        if (userCommand == unlockUserCommand) {
            unlockUserCommand = null;
        }
    }

    /// <summary>
    /// Changes the local rate without taking or releasing the lock.
    /// </summary>
    public void UpdateLocalProductionRate(ConsumptionRate productionRate) {
        localConsumptionRate = productionRate;
    }

    /// <summary>
    /// Notifies listeners first, then has production recompute its rates; building must already be
    /// set. The method always returns true.
    /// </summary>
    public bool UpdateConsumptionRate(ConsumptionRate consumptionRate) {
        this.consumptionRate = consumptionRate;

        onConsumptionRateUpdated?.Invoke(this.consumptionRate);

        if (building.productionData != null)
            building.productionData.UpdateProductionRates();

        return true;
    }

    /// <summary>
    /// While locked, returns the local rate; otherwise returns the building-wide rate.
    /// </summary>
    public ConsumptionRate GetLocalProductionRate() {
        if (unlockUserCommand != null) {
            return localConsumptionRate;
        }

        return consumptionRate;
    }

    #endregion

    /// <summary>
    /// Inactive buildings count as drawing nothing.
    /// </summary>
    public float GetActiveEnergyDemand() {
        if (building.state != Building.State.ACTIVE)
            return 0;

        return GetEnergyDemand();
    }

    /// <summary>
    /// For example, a core demand of 10 gives 5 at HALF, 10 at FULL and 20 at OVERDRIVE.
    /// </summary>
    public float GetEnergyDemand() {
        return GetEnergyProductionRateFactor() * GetCoreEnergyDemand();
    }

    /// <summary>
    /// Gives 0, 0.5, 1 and 1.5 for the four rates, so OVERDRIVE raises output by half.
    /// </summary>
    public float GetProductionRateFactor() {
        return ((int)consumptionRate) / 2f;
    }

    public float GetEnergyProductionRateFactor() {
        return GetEnergyProductionRateFactor(consumptionRate);
    }

    /// <summary>
    /// Same scale as production, except that OVERDRIVE costs double the energy instead of 1.5.
    /// </summary>
    public float GetEnergyProductionRateFactor(ConsumptionRate rate) {
        if (rate == ConsumptionRate.OVERDRIVE)
            return 2;

        return ((int)rate) / 2f;
    }

    /// <summary>
    /// Captures the old production factor and state before changing anything, so the events can
    /// report both.
    /// </summary>
    public void SetEnergySuppliedFactor(float factor) {
        float oldProdFactor = GetCalculatedProductionFactor();
        var OLD_SUPPLY_STATE = supplyState;

        energySuppliedFactor = factor;
        energySupplied = GetEnergyDemand() * energySuppliedFactor;

        if (Mathf.Approximately(factor, 1))
        {
            supplyState = SupplyState.FULL_SUPPLY;
        }
        else if (Mathf.Approximately(factor, 0))
        {
            supplyState = SupplyState.NONE;
        }
        else
        {
            supplyState = SupplyState.PARTIAL_SUPPLY;
        }

        // For example, at FULL with a factor of 0.6, listeners receive 0.6 as the new value.
        onEnergySupplyUpdated?.Invoke(GetCalculatedProductionFactor(), oldProdFactor);

        if (OLD_SUPPLY_STATE != supplyState)
            onEnergySupplyStateChanged?.Invoke(OLD_SUPPLY_STATE, supplyState);

        // Production is recomputed unless supply was full both before and after the change.
        if (supplyState != SupplyState.FULL_SUPPLY || OLD_SUPPLY_STATE != SupplyState.FULL_SUPPLY) {
            if (building.productionData != null)
                building.productionData.UpdateProductionRates();
        }
    }

    /// <summary>
    /// Rate factor times the supplied share, for example OVERDRIVE at 0.5 supply gives 0.75; a
    /// share of zero or below gives 0.
    /// </summary>
    public float GetCalculatedProductionFactor() {
        if (energySuppliedFactor <= 0)
            return 0;

        return GetProductionRateFactor() * energySuppliedFactor;
    }

    public override string ToString() {
        return base.ToString() + "__EnergyDemandData";
    }

    /// <summary>
    /// Order must match Deserialise: rate, factor, state, core demand, then the base type id.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(consumptionRate, buffer, offset);
        offset = DataEncoder.Encode(energySuppliedFactor, buffer, offset);
        offset = DataEncoder.Encode(supplyState, buffer, offset);
        offset = DataEncoder.Encode(coreEnergyDemand, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out consumptionRate, buffer, offset);
        offset = DataEncoder.Decode(out energySuppliedFactor, buffer, offset);

        // Saves before 85 lack the state, which then keeps its default NONE until the next
        // SetEnergySuppliedFactor call.
        if (Game.instance.currentBundleVersion >= 85)
            offset = DataEncoder.Decode(out supplyState, buffer, offset);

        // Decoded into a local because an out argument cannot be a property; the private setter
        // then takes the value.
        offset = DataEncoder.Decode(out float coreEnergyDemand, buffer, offset);
        this.coreEnergyDemand = coreEnergyDemand;
        return base.Deserialise(buffer, offset);
    }
}
