/*
 * Territory-gain tile effect that tints its particles from a player's colour and plays pop and
 * fizz sounds, at most once per game tick across all instances.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class TerritoryGainTileEffectRender : NonGameEffectRender
{
	[Header("Audio")]
	[SoundGroup]
	public string territoryPlayerPopSFX;
	[SoundGroup]
	public string territoryPlayerFizzSFX;
	[SoundGroup]
	public string territoryEnemyPopSFX;

	public void Init(Player player)
	{
		ParticleSystem.MainModule mainSettings = mainParticleSystem.main;
		ParticleSystem.MinMaxGradient startColor = mainSettings.startColor;

		//* Change base colour
		if (ResourceSingleton<GlobalAssetManager>.Instance.playerColourPrimaryColDict.TryGetValue(player.colourId, out Color baseColour))
		{
			startColor.color = baseColour;
		}

		// The start colour is picked between the player colour moved 20% toward black and 20%
		// toward white.
		mainSettings.startColor = new ParticleSystem.MinMaxGradient(
			Color.Lerp(baseColour, Color.black, 0.2f),
			Color.Lerp(baseColour, Color.white, 0.2f));
	}
	
	/// <summary>
	/// Static, so the once-per-tick limit is shared by every instance.
	/// </summary>
	private static int lastTick;
	public void TriggerSound(Player player)
	{
		// Any later call in the same tick plays nothing.
		if (lastTick == Game.instance.gameTick)
			return;

		if (player.IsMe())
		{
			MasterAudio.PlaySound3DAtTransformAndForget(territoryPlayerPopSFX, transform, 1f, CoreManager.instance.GetAudioGameSpeed());
			// The fizz plays at 0.75 of the audio game speed passed as pitch, so if that speed is
			// 2 the fizz gets 1.5.
			MasterAudio.PlaySound3DAtTransformAndForget(territoryPlayerFizzSFX, transform, 1f, 0.75f * CoreManager.instance.GetAudioGameSpeed());
		}
		else
		{
			MasterAudio.PlaySound3DAtTransformAndForget(territoryEnemyPopSFX, transform, 1f, CoreManager.instance.GetAudioGameSpeed());
			MasterAudio.PlaySound3DAtTransformAndForget(territoryPlayerFizzSFX, transform, 1f, 0.75f * CoreManager.instance.GetAudioGameSpeed());
		}

		lastTick = Game.instance.gameTick;
	}
}
