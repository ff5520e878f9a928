/*
 * Tracks which multiplayer backgrounds the player owns. It holds a fixed catalogue of ids and a
 * default owned subset, which becomes the whole catalogue when the profile reports that
 * backgrounds were bought. Bought adds one more id without creating duplicates.
 */
using System.Collections.Generic;
using System.Linq;

namespace GoopEscape.Logic
{
    public class MultiplayerBackgroundsManager
    {
        public readonly IEnumerable<string> BackgroundsIds = new List<string>
        {
            "08_3",
            "07_1",
            "05_0",
            "05_5",
            "06_1",
            "06_0",
            "07_12",
            "08_4",
            "05_2",
            "162-180",
            "05_4",
            "05_3",
            "05_1",
            "06_2",
            "07_11",
            "07_10",
            "08_5",
            "08_2",
            "08_1",
            "08_0"
        };

        /// <summary>
        /// Starts with four ids; nothing here saves ids added through Bought.
        /// </summary>
        private List<string> boughtBackgroundsIds = new List<string>
        {
            "08_3",
            "07_1",
            "05_0",
            "05_5"
        };

        public MultiplayerBackgroundsManager(PlayerProfile profile)
        {
            if (profile != null)
            {
                if (profile.BackgroundsBought)
                {
                    // ToList makes a copy, so later Bought calls leave BackgroundsIds unchanged.
                    boughtBackgroundsIds = BackgroundsIds.ToList();
                }
            }
        }

        public IEnumerable<string> BoughtBackgroundsIds { get { return boughtBackgroundsIds; } }

        public void Bought(string backgroundId)
        {
            if (!boughtBackgroundsIds.Contains(backgroundId))
            {
                boughtBackgroundsIds.Add(backgroundId);
            }
        }
    }
}
