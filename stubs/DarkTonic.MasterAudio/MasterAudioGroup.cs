// Stand-in for Dark Tonic's Master Audio MasterAudioGroup and SoundGroupVariation: a group keeps its volume and mute state and a pool of variations, each with an AudioSource holding volume and pitch.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudioGroup : MonoBehaviour
    {
        public float groupMasterVolume = 1f;
        public bool isMuted;
        internal readonly List<SoundGroupVariation> variations = new List<SoundGroupVariation>();

        internal SoundGroupVariation TakeVariation(string variationName)
        {
            foreach (SoundGroupVariation v in variations)
            {
                if (v != null && !v.IsPlaying && (variationName == null || v.name == variationName)) return v;
            }
            GameObject go = new GameObject(variationName ?? name);
            go.transform.SetParent(transform, false);
            SoundGroupVariation created = go.AddComponent<SoundGroupVariation>();
            created.ParentGroup = this;
            variations.Add(created);
            return created;
        }

        internal List<SoundGroupVariation> ActiveVariations(Transform source)
        {
            return variations.FindAll(v => v != null && v.IsPlaying && (source == null || v.ObjectToTriggerFrom == source));
        }

        internal void RefreshVolumes()
        {
            foreach (SoundGroupVariation v in variations)
            {
                if (v != null && v.IsPlaying) v.RefreshVolume();
            }
        }
    }

    public class SoundGroupVariation : MonoBehaviour
    {
        public Transform ObjectToFollow;
        public Transform ObjectToTriggerFrom;
        internal MasterAudioGroup ParentGroup;
        AudioSource varAudio;
        bool isPlaying;
        float volumePercentage = 1f;
        float delayLeft;

        public AudioSource VarAudio
        {
            get
            {
                if (varAudio == null) varAudio = GetComponent<AudioSource>();
                if (varAudio == null) varAudio = gameObject.AddComponent<AudioSource>();
                return varAudio;
            }
        }

        public bool IsPlaying => isPlaying;

        internal void Play(float volume, float pitch, float delay, Transform source, Vector3? position, bool follow)
        {
            isPlaying = true;
            volumePercentage = volume;
            delayLeft = delay;
            ObjectToTriggerFrom = source;
            ObjectToFollow = follow ? source : null;
            if (position.HasValue) transform.position = position.Value;
            else if (source != null) transform.position = source.position;
            VarAudio.pitch = pitch;
            RefreshVolume();
        }

        internal void RefreshVolume()
        {
            bool muted = ParentGroup != null && ParentGroup.isMuted;
            float groupVolume = ParentGroup != null ? ParentGroup.groupMasterVolume : 1f;
            VarAudio.volume = muted ? 0f : volumePercentage * groupVolume * MasterAudio.MixerFactor;
        }

        public void Stop()
        {
            isPlaying = false;
            ObjectToFollow = null;
            ObjectToTriggerFrom = null;
        }

        /// <summary>A fade ends no later than the clip, and no clip asset exists (length 0), so the sound stops now.</summary>
        public void FadeOutNow(float fadeTime)
        {
            Stop();
        }

        internal void Tick(float dt)
        {
            if (!isPlaying) return;
            if (ObjectToFollow != null) transform.position = ObjectToFollow.position;
            if (delayLeft > 0f) { delayLeft -= dt; return; }
            // No clip asset exists, so the clip has no length: the sound has run once its delay is over.
            Stop();
        }
    }
}
