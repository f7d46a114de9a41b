/// <summary>
/// Collects the tag strings compared against GameObject tags. Each value must match a tag defined
/// in the Unity project exactly, including case.
/// </summary>
public class Tags
{
	public const string bullet_player = "bullet_player";
	
	public const string enemy = "enemy";
	public const string bullet_enemy = "bullet_enemy";
	/// <summary>
	/// Capitalized to match Unity's built-in Player tag.
	/// </summary>
	public const string player = "Player";

	public const string coin = "coin";
	public const string gem = "gem";

	public const string ShipCard = "ShipCard";
	public const string EffectHome = "EffectHome";

	public const string Explosion = "Explosion";

	public const string Explosion_Spark = "Explosion_Spark";
	public const string Explosion_Small = "Explosion_Small";
	public const string Explosion_Medium = "Explosion_Medium";
	public const string Explosion_Big = "Explosion_Big";
	public const string Explosion_Player = "Explosion_Player";
	public const string Explosion_GunBoss = "Explosion_GunBoss";

	public const string SupportShip = "SupportShip";

	/// <summary>
	/// StaticFuntion.AddColliderToParticleTrigger finds particle systems by this tag.
	/// </summary>
	public const string ParticleTrigger = "ParticleTrigger";

	public const string Blackhole = "Blackhole";
}
