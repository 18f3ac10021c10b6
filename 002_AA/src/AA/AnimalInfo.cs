/*
 * Describes an animal type by its AnimalID, and leaves all binary encoding to EntityInfo. The ID
 * is exposed to that encoding as a byte. AnimalIDComparer compares IDs by value and hashes each
 * one to its numeric value.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using AA;

public class AnimalIDComparer : IEqualityComparer<AnimalID>
{
    public bool Equals(AnimalID x, AnimalID y)
    {
        return x == y;
    }

    public int GetHashCode(AnimalID x)
    {
        // The hash is the enum's numeric value, so an ID whose value is 2 hashes to 2.
        return (int)x;
    }

    public static AnimalIDComparer instance = new AnimalIDComparer();
}

namespace AA
{
	public class AnimalInfo : EntityInfo
	{
		public AnimalID typeId;

		[JsonIgnore]
		public override byte byteTypeId
		{
			get
			{
				return (byte)typeId;
			}
			set
			{
				this.typeId = (AnimalID)value;
			}
		}

		public override int Serialise(byte[] buffer, int offset)
		{
			return base.Serialise(buffer, offset);
		}

		public override int Deserialise(byte[] buffer, int offset)
		{
			return base.Deserialise(buffer, offset);
		}
	}
}
