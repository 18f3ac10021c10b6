// Stand-in for Dark Tonic's Master Audio PlaylistController: keeps which playlist runs, its volume and mute state; no song assets exist, so a started playlist has no current song.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        static readonly List<PlaylistController> instances = new List<PlaylistController>();
        public string startPlaylistName = "";
        float playlistVolume = 1f;
        bool isMuted;
        string currentPlaylistName;
        bool isPlaying;

        public static List<PlaylistController> Instances
        {
            get { instances.RemoveAll(p => p == null); return instances; }
        }

        public static PlaylistController InstanceByName(string playlistControllerName)
        {
            return Instances.Find(p => p.name == playlistControllerName);
        }

        void Awake() { instances.Add(this); }

        void OnDestroy() { instances.Remove(this); }

        public float PlaylistVolume
        {
            get { return playlistVolume; }
            set { playlistVolume = Mathf.Clamp01(value); }
        }

        public bool PlaylistIsMuted
        {
            get { return isMuted; }
            set { isMuted = value; }
        }

        public string PlaylistName => currentPlaylistName;

        public bool IsPlaying => isPlaying;

        public void StartPlaylist(string playlistName)
        {
            currentPlaylistName = playlistName;
            isPlaying = true;
        }

        public void StopPlaylist(bool onlyFadingClip = false)
        {
            isPlaying = false;
        }
    }
}
