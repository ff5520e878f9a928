using UnityEngine;

namespace Assets.Scripts.Logic
{
    /// <summary>
    /// The game's shared sounds, reached through Instance by the goops, the field and the level
    /// controllers.
    /// </summary>
    public class GameSoundController : MonoBehaviour
    {
        public AudioSource TapSound;
        public AudioSource FallingSound;
        public AudioSource GateSound;
        public AudioSource TeleportEnterSound;
        public AudioSource TeleportExitSound;
        public AudioSource MainMusic;
        public AudioSource Die;
        public AudioSource LoseSound;
        public AudioSource WinSound;
        public AudioSource StopSound;

        public static GameSoundController Instance { get; private set; }

        /// <summary>
        /// Each scene has its own controller; the one awaking last serves.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
