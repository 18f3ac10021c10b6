// Stand-in for Dark Tonic's Master Audio (static API): there is no sound device, so a play makes no sound; it takes a variation of its group, which keeps volume, pitch and source, and ends when stopped, faded out or its clip has run (no clip assets exist, so at the next frame).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public const string NoGroupName = "[None]";
        static MasterAudio s_instance;

        readonly Dictionary<string, MasterAudioGroup> groups = new Dictionary<string, MasterAudioGroup>();
        float masterVolume = 1f;
        float playlistMasterVolume = 1f;
        bool mixerMuted;
        bool playlistsMuted;

        public static MasterAudio Instance
        {
            get
            {
                // Master Audio itself uses the MasterAudio object placed in the scene and does not
                // make one; this stub creates a persistent one on first use.
                if (s_instance == null)
                {
                    GameObject go = new GameObject("MasterAudio");
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<MasterAudio>();
                }
                return s_instance;
            }
        }

        public static float MasterVolumeLevel
        {
            get { return Instance.masterVolume; }
            set { Instance.masterVolume = Mathf.Clamp01(value); RefreshAllVolumes(); }
        }

        public static bool MixerMuted
        {
            get { return Instance.mixerMuted; }
            set { Instance.mixerMuted = value; RefreshAllVolumes(); }
        }

        /// <summary>
        /// PlaylistMasterVolume and PlaylistsMuted are only stored, since no playlist plays in this
        /// stub, whereas in Master Audio they change the volume of playing playlists.
        /// </summary>
        public static float PlaylistMasterVolume
        {
            get { return Instance.playlistMasterVolume; }
            set { Instance.playlistMasterVolume = Mathf.Clamp01(value); }
        }

        public static bool PlaylistsMuted
        {
            get { return Instance.playlistsMuted; }
            set { Instance.playlistsMuted = value; }
        }

        /// <summary>The group of that name; groups come from assets in the game, so one is made on first use.</summary>
        public static MasterAudioGroup GrabGroup(string sType)
        {
            // Master Audio gives null for a group missing from the scene; here null comes only for
            // an empty name or NoGroupName.
            if (string.IsNullOrEmpty(sType) || sType == NoGroupName) return null;
            MasterAudio ma = Instance;
            if (!ma.groups.TryGetValue(sType, out MasterAudioGroup group) || group == null)
            {
                GameObject go = new GameObject(sType);
                go.transform.SetParent(ma.transform, false);
                group = go.AddComponent<MasterAudioGroup>();
                ma.groups[sType] = group;
            }
            return group;
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
            MasterAudioGroup group = GrabGroup(sType);
            if (group == null) return;
            group.groupMasterVolume = Mathf.Clamp01(volumeLevel);
            group.RefreshVolumes();
        }

        public static void MuteGroup(string sType) { SetGroupMute(sType, true); }

        public static void UnmuteGroup(string sType) { SetGroupMute(sType, false); }

        static void SetGroupMute(string sType, bool mute)
        {
            MasterAudioGroup group = GrabGroup(sType);
            if (group == null) return;
            group.isMuted = mute;
            group.RefreshVolumes();
        }

        public static bool IsSoundGroupPlaying(string sType)
        {
            MasterAudioGroup group = GrabGroup(sType);
            return group != null && group.ActiveVariations(null).Count > 0;
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            // timeToSchedulePlay, isChaining and isSingleSubscribedPlay are ignored, as
            // timeToSchedulePlay is in the other play calls too; in Master Audio
            // timeToSchedulePlay starts the sound at that DSP time.
            return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, null, false);
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
        {
            return Played(Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, null, false));
        }

        public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
        {
            return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, sourcePosition, false);
        }

        public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
        {
            return Played(Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, sourcePosition, false));
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
        {
            return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, null, false);
        }

        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
        {
            return Played(Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, null, false));
        }

        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
        {
            return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, null, true);
        }

        public static void StopAllOfSound(string sType)
        {
            MasterAudioGroup group = GrabGroup(sType);
            if (group == null) return;
            foreach (SoundGroupVariation v in group.ActiveVariations(null)) v.Stop();
        }

        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
            MasterAudioGroup group = GrabGroup(sType);
            if (group == null) return;
            foreach (SoundGroupVariation v in group.ActiveVariations(null)) v.FadeOutNow(fadeTime);
        }

        public static void StopAllSoundsOfTransform(Transform sourceTrans)
        {
            if (s_instance == null) return;
            foreach (MasterAudioGroup group in s_instance.groups.Values)
            {
                foreach (SoundGroupVariation v in group.ActiveVariations(sourceTrans)) v.Stop();
            }
        }

        public static void StopSoundGroupOfTransform(Transform sourceTrans, string sType)
        {
            MasterAudioGroup group = GrabGroup(sType);
            if (group == null) return;
            foreach (SoundGroupVariation v in group.ActiveVariations(sourceTrans)) v.Stop();
        }

        public static void FadeOutSoundGroupOfTransform(Transform sourceTrans, string sType, float fadeTime)
        {
            MasterAudioGroup group = GrabGroup(sType);
            if (group == null) return;
            foreach (SoundGroupVariation v in group.ActiveVariations(sourceTrans)) v.FadeOutNow(fadeTime);
        }

        static PlaySoundResult Play(string sType, float volumePercentage, float? pitch, float delay, string variationName, Transform source, Vector3? position, bool follow)
        {
            MasterAudioGroup group = GrabGroup(sType);
            if (group == null) return null;
            SoundGroupVariation variation = group.TakeVariation(variationName);
            variation.Play(volumePercentage, pitch ?? 1f, delay, source, position, follow);
            return new PlaySoundResult { SoundPlayed = delay <= 0f, SoundScheduled = delay > 0f, ActingVariation = variation };
        }

        static bool Played(PlaySoundResult result)
        {
            return result != null && (result.SoundPlayed || result.SoundScheduled);
        }

        static void RefreshAllVolumes()
        {
            foreach (MasterAudioGroup group in Instance.groups.Values) group.RefreshVolumes();
        }

        internal static float MixerFactor => Instance.mixerMuted ? 0f : Instance.masterVolume;

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (MasterAudioGroup group in groups.Values)
            {
                foreach (SoundGroupVariation v in group.variations) v.Tick(dt);
            }
        }
    }

    /// <summary>What a play call did; ActingVariation is the variation that plays it.</summary>
    public class PlaySoundResult
    {
        public bool SoundPlayed;
        public bool SoundScheduled;
        public SoundGroupVariation ActingVariation;
    }

    /// <summary>Marks a string field as holding a Sound Group name (an inspector drop-down in the editor).</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SoundGroupAttribute : System.Attribute
    {
    }
}
