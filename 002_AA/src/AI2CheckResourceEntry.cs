/*
 * Base for resource-check entries. A subclass reports its kind through byteTypeId, which the type
 * property casts to the enum, and does its work in Process. Here Process does nothing, and both
 * serialise methods return offset unchanged without touching the buffer.
 */
using Newtonsoft.Json;

public class AI2CheckResourceEntry : IExtSerialisable
{
    public enum Type
    {
        Apples = 0,
        Alcohol = 100,
        _None = 255
    }
    public virtual byte byteTypeId
    {
      get { return (byte) Type._None; }
      set { }
    }

    public Type type{get{return (Type) byteTypeId;}}
    public virtual void Process(ref AI2JobProcessLog processLog, AI2LogicData logicData, Player player, AI2ResourceBalanceCheckWeighting checkWeighting, float maximumSurplusFactor)
    {
        
    }
    #region Serialization
      public virtual int Serialise(byte[] buffer, int offset)
      {
        return offset;
      }

      public virtual int Deserialise(byte[] buffer, int offset)
      {
        return offset;
      }
    #endregion
}
