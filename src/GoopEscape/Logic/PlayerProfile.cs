/*
 * Holds the player's persistent state: name, avatar, sound and music switches, purchase and
 * tutorial flags, multiplayer score and per-level progress. Save writes these to a Hashtable under
 * fixed string keys, with level progress packed into a PlayerIO DatabaseArray and the avatar
 * stored as PNG bytes. Load reads them back key by key and leaves any field whose key is missing
 * at its current value. The class is also registered as a service under its runtime type. The
 * background and team managers are rebuilt on every access as wrappers around this profile.
 */
using System.Collections;
using System.Collections.Generic;
using GoopEscape.Data.Levels;
using UnityEngine;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
    public class PlayerProfile : ISaveLoad, IService
    {
        /// <summary>
        /// Keys in the save Hashtable; Load looks values up by these exact strings, so renaming one
        /// leaves earlier saved values unread.
        /// </summary>
        private const string LAST_LEVEL_INDEX_KEY = "LastLevelIndexKey";
        private const string USER_NAME_KEY = "UserName";
        private const string AVATAR_KEY = "Avatar";
        private const string IS_MUSIC_ON_KEY = "MusicState";
        private const string IS_SOUND_ON_KEY = "SoundState";
        private const string BACKGROUNDS_KEY = "Backgrounds";
        private const string GOOP_TEAMS_KEY = "GoopTeams";
        private const string LEVELS_KEY = "Levels";
        private const string LEVEL_INDEX_KEY = "Index";
        private const string LEVEL_STARS_KEY = "Stars";
        private const string LEVEL_BEST_SCORE = "LevelBestScore";
        private const string MULTIPLAYER_SCORE = "MultiplayerScore";
        private const string BACKGROUNDS_BOUGHT = "BackgroundsBought";
        private const string TEAMS_BOUGHT = "TeamsBought";
        private const string FIRST_TUTORIAL = "FirstTutorial";
        private const string FIRST_MULTIPLAYER_TUTORIAL = "FirstMultiTutorial";
        private const string FREE_DESTROYER_GOOP_USED = "FreeDestroyerGoopUsed";
        private const string GAME_CENTER_LOGGEDIN = "GameCenterLoggedIn";

        /// <summary>
        /// Edge length in pixels of the avatar. It sets the loaded texture size, the sprite rect
        /// and the divisor for pixels-per-unit.
        /// </summary>
        private const int AVATAR_SIZE = 160;

        private int multiplayerScore;
        private bool backgroundsBought;
        private bool freeGoopDestroyerUsed;
        private bool teamsBought;
        private bool wasWatchedSingleTutorial;
        private bool wasWatchedMultiTutorial;
        private bool loggedIn;
        private int lastLevelIndex;
        /// <summary>
        /// Kept only in memory; Save and Load never touch it, so it resets to 0 on each run.
        /// </summary>
        private int restartLevelCount;
        private bool isMusicOn = true;
        private bool isSoundOn = true;

        /// <summary>
        /// Also memory-only and not part of the saved data.
        /// </summary>
        private string opponentName = string.Empty;
        /// <summary>
        /// Replaced with a new instance by Load when saved level data is present.
        /// </summary>
        private LevelsManager levelsManager = new LevelsManager();
        private string name = string.Empty;
        private ResourcesManager resourcesManager = new ResourcesManager();

        /// <summary>
        /// Names the keys this profile owns in the save store.
        /// </summary>
        IEnumerable<string> ISaveLoad.GetDataKeys()
        {
            return new[]
            {
                USER_NAME_KEY,
                AVATAR_KEY,
                LAST_LEVEL_INDEX_KEY,
                IS_MUSIC_ON_KEY,
                IS_SOUND_ON_KEY,
                BACKGROUNDS_KEY,
                GOOP_TEAMS_KEY,
                LEVELS_KEY,
                LEVEL_BEST_SCORE,
                MULTIPLAYER_SCORE,
                BACKGROUNDS_BOUGHT,
                TEAMS_BOUGHT,
                FIRST_TUTORIAL,
                FIRST_MULTIPLAYER_TUTORIAL,
                FREE_DESTROYER_GOOP_USED,
                GAME_CENTER_LOGGEDIN
            };
        }

        /// <summary>
        /// Builds a fresh Hashtable on every call; Add would throw on a duplicate key, so each key
        /// is written once.
        /// </summary>
        Hashtable ISaveLoad.Save()
        {
            var data = new Hashtable();
            data.Add(LAST_LEVEL_INDEX_KEY, lastLevelIndex);
            // Written through the Name property, so an empty name is saved as the literal "Guest",
            // and after a reload the stored name is "Guest" rather than empty.
            data.Add(USER_NAME_KEY, Name);
            data.Add(IS_MUSIC_ON_KEY, isMusicOn);
            data.Add(IS_SOUND_ON_KEY, IsSoundOn);
            data.Add(MULTIPLAYER_SCORE, multiplayerScore);
            data.Add(BACKGROUNDS_BOUGHT, backgroundsBought);
            data.Add(TEAMS_BOUGHT, teamsBought);
            data.Add(FIRST_TUTORIAL, wasWatchedSingleTutorial);
            data.Add(FIRST_MULTIPLAYER_TUTORIAL, wasWatchedMultiTutorial);
            data.Add(FREE_DESTROYER_GOOP_USED, freeGoopDestroyerUsed);
            data.Add(GAME_CENTER_LOGGEDIN, GameCenterLoggedIn);

            // Each level becomes one DatabaseObject holding its index, stars and best score; Load
            // rebuilds LevelData from the same three keys.
            var levelsSaveData = new PlayerIOClient.DatabaseArray();
            foreach (var level in levelsManager.Levels)
            {
                var levelObject = new PlayerIOClient.DatabaseObject();
                levelObject.Set(LEVEL_INDEX_KEY, level.Index);
                levelObject.Set(LEVEL_STARS_KEY, level.Stars);
                levelObject.Set(LEVEL_BEST_SCORE, level.Score);
                levelsSaveData.Add(levelObject);
            }

            data.Add(LEVELS_KEY, levelsSaveData);
            // With no avatar the key is left out, and Load then skips avatar creation and keeps
            // Avatar null.
            if (Avatar != null)
            {
                // Encodes the sprite's whole backing texture, not just the sprite rect.
                data.Add(AVATAR_KEY, Avatar.texture.EncodeToPNG());
            }

            return data;
        }

        /// <summary>
        /// Each key is optional and is applied on its own. A value that Convert cannot turn into
        /// the target type throws, and every key after it in this sequence stays unloaded.
        /// </summary>
        void ISaveLoad.Load(Hashtable saveData)
        {
            if (saveData.ContainsKey(LAST_LEVEL_INDEX_KEY))
            {
                // Goes through the setter, which only raises the index: current 5 and saved 3
                // keeps 5, while saved 7 gives 7.
                LastLevelIndex = System.Convert.ToInt32(saveData[LAST_LEVEL_INDEX_KEY]);
            }

            if (saveData.ContainsKey(USER_NAME_KEY))
            {
                Name = saveData[USER_NAME_KEY].ToString();
            }

            if (saveData.ContainsKey(IS_SOUND_ON_KEY))
            {
                // Sets the same field Save wrote from IsSoundOn.
                IsSoundOn = System.Convert.ToBoolean(saveData[IS_SOUND_ON_KEY]);
            }

            if (saveData.ContainsKey(MULTIPLAYER_SCORE))
            {
                multiplayerScore = System.Convert.ToInt32(saveData[MULTIPLAYER_SCORE]);
            }

            if (saveData.ContainsKey(BACKGROUNDS_BOUGHT))
            {
                backgroundsBought = System.Convert.ToBoolean(saveData[BACKGROUNDS_BOUGHT]);
            }

            if (saveData.ContainsKey(GAME_CENTER_LOGGEDIN))
            {
                GameCenterLoggedIn = System.Convert.ToBoolean(saveData[GAME_CENTER_LOGGEDIN]);
            }

            if (saveData.ContainsKey(FREE_DESTROYER_GOOP_USED))
            {
                freeGoopDestroyerUsed = System.Convert.ToBoolean(saveData[FREE_DESTROYER_GOOP_USED]);
            }

            if (saveData.ContainsKey(TEAMS_BOUGHT))
            {
                Debug.Log("load");

                teamsBought = System.Convert.ToBoolean(saveData[TEAMS_BOUGHT]);
            }

            if (saveData.ContainsKey(IS_MUSIC_ON_KEY))
            {
                isMusicOn = System.Convert.ToBoolean(saveData[IS_MUSIC_ON_KEY]);
            }

            if (saveData.ContainsKey(AVATAR_KEY))
            {
                // The initial size is replaced by the decoded image's size in LoadImage.
                // CreateAvatar then cuts a 160x160 rect from the origin, so it needs an image at
                // least that large.
                var texture = new Texture2D(AVATAR_SIZE, AVATAR_SIZE, TextureFormat.RGB24, true);
                // The stored value must be a byte array; any other type makes this cast throw.
                texture.LoadImage((byte[])saveData[AVATAR_KEY]);
                CreateAvatar(texture);
            }

            if (saveData.ContainsKey(FIRST_TUTORIAL))
            {
                wasWatchedSingleTutorial = System.Convert.ToBoolean(saveData[FIRST_TUTORIAL]);
            }

            if (saveData.ContainsKey(FIRST_MULTIPLAYER_TUTORIAL))
            {
                wasWatchedMultiTutorial = System.Convert.ToBoolean(saveData[FIRST_MULTIPLAYER_TUTORIAL]);
            }

            if (saveData.ContainsKey(LEVELS_KEY))
            {
                // The as cast gives null for any other stored type; the error branch then logs and
                // keeps the current levels.
                var levelsSaveData = saveData[LEVELS_KEY] as PlayerIOClient.DatabaseArray;
                if (levelsSaveData != null)
                {
                    var levels = new List<LevelData>();

                    for (var i = 0; i < levelsSaveData.Count; i++)
                    {
                        var record = levelsSaveData.GetObject(i);
                        var index = record.GetInt(LEVEL_INDEX_KEY);
                        var stars = record.GetInt(LEVEL_STARS_KEY);
                        var score = record.GetInt(LEVEL_BEST_SCORE);
                        levels.Add(new LevelData(index, stars, score));
                    }

                    // Replaces the manager outright, so code still holding the previous
                    // LevelsManager instance keeps seeing the old data.
                    levelsManager = new LevelsManager(levels);
                }
                else
                {
                    Debug.LogError("PlayerProfile: failed load levels information. Failed get DatabaseArray.");
                }
            }
            else
            {
                // A missing levels key is only logged; other fields have already loaded and the
                // existing levels stay as they were.
                Debug.LogError(
                    "PlayerProfile: failed load levels information. Levels array isn't exist in the hashtable.");
            }
        }
        
        /// <summary>
        /// Services are looked up by the profile's runtime type.
        /// </summary>
        System.Type IService.ServiceType { get { return GetType(); } }

        public bool GameCenterLoggedIn
        {
            get { return loggedIn; }
            set { loggedIn = value; }
        }

        public bool BackgroundsBought
        {
            get { return backgroundsBought; }
            set { backgroundsBought = value; }
        }

        public string OpponentName
        {
            get { return opponentName; }
            set { opponentName = value; }
        }

        public bool TeamsBought
        {
            get { return teamsBought; }
            set { teamsBought = value; }
        }

        public bool FreeDestroyerGoopUsed
        {
            get { return freeGoopDestroyerUsed; }
            set { freeGoopDestroyerUsed = value; }
        }

        public string Name
        {
            // The "Guest" fallback applies only to an empty string; a null name is returned as
            // null.
            get { return name == string.Empty ? "Guest" : name; }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Set only by CreateAvatar, either when loading or from outside.
        /// </summary>
        public Sprite Avatar { get; private set; }

        public LevelsManager LevelsManager
        {
            get { return levelsManager; }
        }

        public int RestartLevelCount
        {
            get { return restartLevelCount; }
            set { restartLevelCount = value; }
        }

        /// <summary>
        /// Each read builds a new manager over this profile, so state kept by the manager itself is
        /// not shared between reads.
        /// </summary>
        public MultiplayerBackgroundsManager MultiplayerBackgroundsManager
        {
            get { return new MultiplayerBackgroundsManager(this); }
        }

        public GoopTeamsManager GoopTeamsManager
        {
            get { return new GoopTeamsManager(this); }
        }

        public ResourcesManager ResourcesManager
        {
            get { return resourcesManager; }
        }

        public bool IsSoundOn
        {
            get { return isSoundOn; }
            set
            {
                // Flipping only on a change makes this the same as a plain assignment.
                if (value != isSoundOn)
                {
                    isSoundOn = !isSoundOn;
                }
            }
        }

        public bool WasWatchedMultiTutorial
        {
            get { return wasWatchedMultiTutorial; }
            set { wasWatchedMultiTutorial = value; }
        }

        public bool WasWatchedSingleTutorial
        {
            get { return wasWatchedSingleTutorial; }
            set { wasWatchedSingleTutorial = value; }
        }

        public int MultiplayerScore
        {
            get { return multiplayerScore; }
            set
            {
                multiplayerScore = value;

            }
        }

        /// <summary>
        /// Recomputed on every read as the sum of the level best scores: levels scoring 120, 80 and
        /// 0 give 200.
        /// </summary>
        public int SingleplayerScore
        {
            get
            {
                var score = 0;
                foreach (var level in LevelsManager.Levels)
                {
                    score += level.Score;
                }
                return score;
            }
        }

        public int LastLevelIndex
        {
            get { return lastLevelIndex; }
            set
            {
                // Never lowers the value, so it tracks the furthest level index reached.
                if (value > lastLevelIndex)
                {
                    lastLevelIndex = value;
                }
            }
        }

        public bool IsMusicOn
        {
            get { return isMusicOn; }
            set
            {
                if (value != isMusicOn)
                {
                    isMusicOn = !isMusicOn;
                }
            }
        }

        /// <summary>
        /// Asynchronous request to Google Play Games for the player's own all-time public score
        /// (one entry, player-centred). The callback overwrites the in-memory multiplayer score but
        /// does not save it.
        /// </summary>
        public void LoadScore()
        {
            GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID_PLACEHOLDER", GooglePlayGames.BasicApi.LeaderboardStart.PlayerCentered, 1, GooglePlayGames.BasicApi.LeaderboardCollection.Public, GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime, (data) =>
            {
                UnityEngine.SocialPlatforms.IScore score = data.PlayerScore;
                // The score's long value is cast to int.
                multiplayerScore = (int)score.value;
            });
        }

        public void CreateAvatar(Texture2D texture)
        {
            // The pivot at zero is the sprite's bottom-left corner. Pixels-per-unit uses integer
            // division by 160: a texture 320 high gives 2 and one 160 high gives 1.
            Avatar = Sprite.Create(texture, new Rect(0, 0, AVATAR_SIZE, AVATAR_SIZE), Vector2.zero, texture.height / AVATAR_SIZE);
        }
    }
}
