/*
 * Tracks which goop teams the player owns, starting with only the default team. The constructor
 * unlocks every listed team when the profile says teams were bought, and Bought adds single teams
 * without duplicates.
 */
using System.Collections.Generic;
using System.Linq;

namespace GoopEscape.Logic
{
	public class GoopTeamsManager
	{
		public readonly IEnumerable<string> GoopTeamsIds = new List<string>
		{
            "GoopItem",
            "NinjaGoop",
            "ClownGoop",
			"DetectivesGoop",
			"FootballGoop",
			"MonsterGoop",
			"PirateGoop",
			"RobotGoopItem",
			"SuperheroesGoop",
			"VikingGoop"
		};
        /// <summary>
        /// A null profile, or one without TeamsBought, keeps only the default team.
        /// </summary>
        private List<string> boughtGoopTeamsIds = new List<string> { "GoopItem" };

		public GoopTeamsManager(PlayerProfile profile)
		{
			if (profile != null && profile.TeamsBought)
			{
                boughtGoopTeamsIds = GoopTeamsIds.ToList();
			}
		}

		public IEnumerable<string> BoughtGoopTeamsIds
		{
			get { return boughtGoopTeamsIds; }
		}

		public void Bought(string teamId)
		{
			// A repeat purchase of a team is ignored, so each id appears at most once.
			if (!boughtGoopTeamsIds.Contains(teamId))
			{
                boughtGoopTeamsIds.Add(teamId);
			}
		}
	}
}
