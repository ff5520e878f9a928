/*
 * Turns in-game achievement names into platform achievement ids and reports them through Unity's
 * Social API as fully complete. The class is a service whose ServiceType is IAchivements, and
 * AchievementGet is reachable only through that interface. A call looks the name up in the
 * dictionary and hands the mapped id to ReportProgress, which sends one report and logs the
 * outcome.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityLibrary.Services;
using UnityEngine.SocialPlatforms;

namespace GoopEscape.Logic
{
    public class Achievements : IAchivements, IService
    {
        /// <summary>
        /// A name with no entry here is silently ignored by AchievementGet, so every new
        /// AchievementsNames value needs a row.
        /// </summary>
        private Dictionary<AchievementsNames, string> achievementsDictionary = new Dictionary<AchievementsNames, string>
        {
            {AchievementsNames.FirstTimeUseHint, "ACHIEVEMENT_ID_FIRST_TIME_USE_HINT"},
            {AchievementsNames.FirstTimeUseUndo,"ACHIEVEMENT_ID_FIRST_TIME_USE_UNDO"},
            {AchievementsNames.FirstTimePurchaseFromStore,"ACHIEVEMENT_ID_FIRST_TIME_PURCHASE"},
            {AchievementsNames.ReachedLevel25,"ACHIEVEMENT_ID_REACHED_LEVEL_25"},
            {AchievementsNames.ReachedLevel50,"ACHIEVEMENT_ID_REACHED_LEVEL_50"},
            {AchievementsNames.ReachedLevel75,"ACHIEVEMENT_ID_REACHED_LEVEL_75"},
            {AchievementsNames.ReachedLevel100,"ACHIEVEMENT_ID_REACHED_LEVEL_100"},
            {AchievementsNames.ReachedLevel125,"ACHIEVEMENT_ID_REACHED_LEVEL_125"},
            {AchievementsNames.ReachedLevel150,"ACHIEVEMENT_ID_REACHED_LEVEL_150"},
            {AchievementsNames.ReachedLevel175,"ACHIEVEMENT_ID_REACHED_LEVEL_175"},
            {AchievementsNames.FirstTimeMultiplayerGameWin,"ACHIEVEMENT_ID_FIRST_MULTIPLAYER_WIN"},
            {AchievementsNames.UnlockedBackgrounds,"ACHIEVEMENT_ID_UNLOCKED_BACKGROUNDS"},
            {AchievementsNames.UnlockedTeams,"ACHIEVEMENT_ID_UNLOCKED_TEAMS"}
        };

        /// <summary>
        /// Explicit interface implementation, so it can only be called through an IAchivements
        /// reference. Nothing records earlier reports, so calling it twice for the same name sends
        /// two reports.
        /// </summary>
        void IAchivements.AchievementGet(AchievementsNames achievementName)
        {
            if (achievementsDictionary.ContainsKey(achievementName))
            {
                ReportProgress(achievementsDictionary[achievementName]);
            }
        }

        /// <summary>
        /// Returns the interface type rather than Achievements itself as the type this service is
        /// keyed by.
        /// </summary>
        Type IService.ServiceType
        {
            get
            {
                return typeof(IAchivements);
            }
        }

        private void ReportProgress(string achievementId)
        {
            // 100.0f reports the achievement as fully unlocked in a single call. The callback only
            // writes a log line, so a failed report is neither retried nor passed back to the
            // caller.
            UnityEngine.Social.ReportProgress(achievementId, 100.0f, (success) =>
            {
                if (success)
                {
                    UnityEngine.Debug.Log("AndroidAchivement: Succes achivement");
                    // The id is logged as a separate entry after the success message.
                    UnityEngine.Debug.Log(achievementId);
                }
                else
                {
                    UnityEngine.Debug.Log("AndroidAchivement: Achivement error");
                }
            });
           
        }
    }

}
