/*
 * Defines a boat type's build and size data and its binary layout. Serialise writes the boat
 * fields in a fixed order and then hands the advanced offset on to EntityInfo. Deserialise reads
 * the same fields back in the same order before doing the same, so a change to one method must be
 * mirrored in the other. The last two fields are read only when Game.instance.currentBundleVersion
 * is high enough.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace AA
{
	public class BoatInfo : EntityInfo
	{
		/// <summary>
		/// Left out of JSON, but still written and read by the binary encoding below.
		/// </summary>
		[JsonIgnore]
		public List<FloorIntVector2> zzz_baseOffsets = new List<FloorIntVector2>();

		public List<Cost> buildCosts = new List<Cost>();
		public List<Requirement> requirements = new List<Requirement>();

		public float buildTime;
		public int breadth;
		public int length;
		public int height;

		[JsonIgnore]
		public int zzz_lengthCentreOffset = 1;
		public int defaultMaximumDockedLength;

		[JsonIgnore]
		public float zzz_energyCost = -1f;

		/// <summary>
		/// Order -100 makes Json.NET write typeId before the other members.
		/// </summary>
		[JsonPropertyAttribute(Order = -100)]
		public BoatID typeId;

        /// <summary>
        /// Built with BuildingIDComparer, so lookups in this set go through that comparer instead
        /// of the default one.
        /// </summary>
        public HashSet<BuildingID> validExpeditionBuildingHash = new HashSet<BuildingID>(BuildingIDComparer.instance);

		/// <summary>
		/// Maps typeId to and from a byte for the base encoding. It is left out of JSON because
		/// typeId is already written there.
		/// </summary>
		[JsonIgnore]
		public override byte byteTypeId
		{
			get
			{
				return (byte)typeId;
			}
			set
			{
				typeId = (BoatID)value;
			}
		}

        public override int Serialise(byte[] buffer, int offset)
        {
			offset = DataEncoder.EncodeList<FloorIntVector2>(zzz_baseOffsets, buffer, offset);
            offset = DataEncoder.EncodeList<Cost>(buildCosts, buffer, offset);
            offset = DataEncoder.Encode(buildTime, buffer, offset);
            offset = DataEncoder.Encode(breadth, buffer, offset);
            offset = DataEncoder.Encode(length, buffer, offset);
            offset = DataEncoder.Encode(height, buffer, offset);
            offset = DataEncoder.Encode(zzz_lengthCentreOffset, buffer, offset);
			offset = DataEncoder.Encode(defaultMaximumDockedLength, buffer, offset);
            offset = DataEncoder.Encode(this.zzz_energyCost, buffer, offset);
            offset = DataEncoder.Encode(validExpeditionBuildingHash, buffer, offset);
            offset = DataEncoder.EncodeList<Requirement>(this.requirements, buffer, offset);

            return base.Serialise(buffer, offset);
        }

        public override int Deserialise(byte[] buffer, int offset)
        {
			offset = DataEncoder.DecodeList<FloorIntVector2>(out zzz_baseOffsets, buffer, offset);
            offset = DataEncoder.DecodeList<Cost>(out buildCosts, buffer, offset);
            offset = DataEncoder.Decode(out buildTime, buffer, offset);
            offset = DataEncoder.Decode(out breadth, buffer, offset);
            offset = DataEncoder.Decode(out length, buffer, offset);
            offset = DataEncoder.Decode(out height, buffer, offset);
            offset = DataEncoder.Decode(out zzz_lengthCentreOffset, buffer, offset);
			offset = DataEncoder.Decode(out defaultMaximumDockedLength, buffer, offset);
            offset = DataEncoder.Decode(out zzz_energyCost, buffer, offset);

            // For older bundles these bytes are not read, so they are not consumed and the fields
            // keep their current values. For example, with version 600 the hash set is read but
            // requirements are not.
            if (Game.instance.currentBundleVersion >= 549)
            {
                offset = DataEncoder.Decode(out validExpeditionBuildingHash, buffer, offset);
            }

            if (Game.instance.currentBundleVersion >= 677)
            {
                offset = DataEncoder.DecodeList<Requirement>(out requirements, buffer, offset);
            }


            return base.Deserialise(buffer, offset);
        }
    }
}
