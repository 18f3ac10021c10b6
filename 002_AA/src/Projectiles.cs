/*
 * Builds the default projectile list: an arrow and a cannonball. They share both speeds and differ
 * only in damage, 10 against 40. ProjectilesOverrideInfo pairs replacement projectiles with the
 * ids of projectiles to disable.
 */
using System.Collections.Generic;

public class Projectiles {
	public static List<ProjectileInfo> Get() {
		List<ProjectileInfo> projectileInfos = new List<ProjectileInfo>();

		// The entity speed of 0.01 and the locomotor component speed of 0.16 are separate fields,
		// so changing one does not change the other.
		projectileInfos.Add(new ProjectileInfo() {
			typeId = ProjectileID.ARROW,

			speed = 0.01f,
			damage = 10,

			componentInfos = new List<EntityDataComponentInfo>() {
				new EntityDirectLocomotorDataInfo(){speed = 0.16f}
			}
		});

		projectileInfos.Add(new ProjectileInfo() {
			typeId = ProjectileID.CANNONBALL,

			speed = 0.01f,
			damage = 40,

			componentInfos = new List<EntityDataComponentInfo>() {
				new EntityDirectLocomotorDataInfo(){speed = 0.16f}
			}
		});

		return projectileInfos;
	}
}

public class ProjectilesOverrideInfo {
	public List<ProjectileInfo> projectiles = new List<ProjectileInfo>();
	public List<int> disabledProjectileIds = new List<int>();
}
