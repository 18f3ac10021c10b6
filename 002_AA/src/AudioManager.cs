using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// The game's shared sound settings: the Master Audio sound groups that UI and renders play when
/// they have none of their own, the game-complete music, and how far trees carry the forest
/// influence (Tree adds it to the land around fir and cypress trees).
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	[Header("ui")]
	[SoundGroup]
	public string closeWindowSFX;
	[SoundGroup]
	public string selectEntitySFX;
	[SoundGroup]
	public string upgradeSFX;
	[SoundGroup]
	public string togglePrioritiseSFX;
	[SoundGroup]
	public string copySettingsSFX;
	[SoundGroup]
	public string pasteSettingsSFX;

	[Header("boats")]
	[SoundGroup]
	public string boatArrivalBellSFX;
	[SoundGroup]
	public string boatConstructionCompleteSFX;

	[Header("game complete")]
	[SoundGroup]
	public string gameCompleteMusic;
	public float gameCompleteMusicFadeTime = 2f;

	[Header("forest")]
	public float treeInfluenceRadius = 4f;
	public float treeMaxInfluence = 1f;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The game-complete screen opened: its music starts.
	/// </summary>
	public void OnGameCompleteStart()
	{
		MasterAudio.PlaySoundAndForget(gameCompleteMusic);
	}

	/// <summary>
	/// Play goes on: the game-complete music fades out under the game's own sounds.
	/// </summary>
	public void OnGameCompleteContinue()
	{
		MasterAudio.FadeOutAllOfSound(gameCompleteMusic, gameCompleteMusicFadeTime);
	}

	/// <summary>
	/// The game is left (retry or main menu): the game-complete music stops at once.
	/// </summary>
	public void OnGameCompleteQuit()
	{
		MasterAudio.StopAllOfSound(gameCompleteMusic);
	}
}
