/*
 * Declares an achievement service that records a named achievement, and a save-load contract that
 * lists its data keys and saves or loads through a Hashtable.
 */
using GoopEscape.Logic.GameField;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
    public interface IAchivements : IService
    {
        void AchievementGet(AchievementsNames achievementName);
    }

    public interface ISaveLoad
    {
        IEnumerable<string> GetDataKeys();
        Hashtable Save();
        void Load(Hashtable data);
    }
}
