/// <summary>
/// Projectile types fired by military buildings.
/// </summary>
public enum ProjectileID
{
	ARROW,
	CANNONBALL
}
