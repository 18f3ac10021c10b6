/*
 * Defines one projectile type and its binary form. ProjectileIDComparer compares ids by enum value
 * and hashes them by their integer value. ProjectileInfo writes speed and then damage before the
 * base EntityInfo data. Neither field is version-gated, so both are read from every bundle.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ProjectileIDComparer : IEqualityComparer<ProjectileID> {
	public static ProjectileIDComparer instance = new ProjectileIDComparer();
	public bool Equals(ProjectileID x, ProjectileID y) { return x == y; }
	public int GetHashCode(ProjectileID x) { return (int) x; }
}

public class ProjectileInfo : EntityInfo {
	public ProjectileID typeId;
	public int damage;
	/// <summary>
	/// Defaults to 1.0 when an entry does not set it; both entries in Projectiles.Get set 0.01.
	/// </summary>
	public float speed = 1.0f;

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(speed, buffer, offset);
		offset = DataEncoder.Encode(damage, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out speed, buffer, offset);
		offset = DataEncoder.Decode(out damage, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	[JsonIgnore]
	public override byte byteTypeId { get => (byte)this.typeId; set => this.typeId = (ProjectileID)value; }
}
