/*
 * Adds a fuel consumption rate to the engine definition. It is written to the buffer ahead of
 * every inherited field and read back in the same order.
 */
using Newtonsoft.Json;
using UnityEngine;

public class CoalTrainEngineInfo : TrainEngineInfo
{
    public float fuelConsumptionRate = 0.01f;
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(fuelConsumptionRate, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out fuelConsumptionRate, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
