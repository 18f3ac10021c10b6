/*
 * Serializable AnimationTrigger subtype that adds no members of its own.
 */
using DarkTonic.MasterAudio;

[System.Serializable]
public class AnimationAudioTrigger : AnimationTrigger
{
	
}
