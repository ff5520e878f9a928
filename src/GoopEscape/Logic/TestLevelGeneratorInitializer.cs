/*
 * Chooses which level generator the test scene uses, based on three UI toggles. The toggle
 * callbacks write static flags, so the choice outlives this component and is copied back onto the
 * toggles in Start. GetRandomLevelGenerator checks the teleport flag first, then prefers collision
 * over several goops, and builds a plain generator when neither is set.
 */
using System.Collections.Generic;
using GoopEscape.Logic.LevelGenerator;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic
{
    [System.Serializable]
    public class TestLevelGeneratorInitializer : LevelGeneratorInitializer
    {
        [SerializeField]
        Toggle severalGoopToggle;
        [SerializeField]
        Toggle collisionToggle;
        [SerializeField]
        Toggle teleportToggle;
        
        /// <summary>
        /// Static, so every instance shares these flags and they keep their values when this
        /// component is recreated.
        /// </summary>
        public static bool severalGoopLevelGenerator = false;
        public static bool collisionLevelGenerator = false;
        public static bool generateTeleports = false;

        public void OnSwitchSeveralGoopsToggle(bool value)
        {
            severalGoopLevelGenerator = value;
        }
        
        public void OnSwitchCollisionToogle(bool value)
        {
            collisionLevelGenerator = value;
        }
        
        public void OnSwitchTeleportToggle(bool value)
        {
            generateTeleports = value;
        }

        /// <summary>
        /// Copies the stored flags onto the toggles before the base start-up runs, so the UI shows
        /// the current selection.
        /// </summary>
        protected override void Start()
        {
            severalGoopToggle.isOn = severalGoopLevelGenerator;
            collisionToggle.isOn = collisionLevelGenerator;
            teleportToggle.isOn = generateTeleports;
            base.Start();
        }

        protected override ILevelGenerator GetRandomLevelGenerator()
        {
            var levelGenerators = new List<ILevelGenerator>();
            // Integer Random.Range excludes its upper bound, so collisionStep is 2, 3 or 4.
            // goopCount is five times that: for example, 3 gives 15.
            var collisionStep = Random.Range(2, 5);
            var goopCount = collisionStep*5;
            if (!generateTeleports)
            {
                // Collision is checked before several goops, so with both flags on only the
                // collision generator is built.
                if (collisionLevelGenerator)
                {
                    levelGenerators.Add(new GoopsCollisionLevelGenerator(collisionStep, goopCount, 2, 3));
                }
                else if (severalGoopLevelGenerator)
                {
                    levelGenerators.Add(new SeveralGoopsLevelGenerator(collisionStep, goopCount, 2, 3));
                }
                else
                {
                    // Gets a size of 5 to 9 here; the teleport-only branch below draws 5 to 7.
                    levelGenerators.Add(new BaseLevelGenerator(Random.Range(5, 10), 2, 3));
                }
            }
            else
            {
                if (collisionLevelGenerator)
                {
                    levelGenerators.Add(new GoopsCollisionTeleportLevelGen(collisionStep, goopCount, 2, 3));
                }
                else if (severalGoopLevelGenerator)
                {
                    levelGenerators.Add(new SeveralGoopsTeleportLevelGen(collisionStep, goopCount, 2, 3));
                }
                else
                {
                    levelGenerators.Add(new TeleportLevelGenerator(Random.Range(5, 8), 2, 3));
                }
            }
            // The list always holds exactly one generator, so this pick has only one candidate.
            return levelGenerators.Random();
        }
    }
}
