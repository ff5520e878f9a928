namespace GoopEscape.Logic
{
    /// <summary>
    /// Game achievements; Achievements maps each one to its platform id.
    /// </summary>
    public enum AchievementsNames
    {
        FirstTimeUseHint,
        FirstTimeUseUndo,
        FirstTimePurchaseFromStore,
        ReachedLevel25,
        ReachedLevel50,
        ReachedLevel75,
        ReachedLevel100,
        ReachedLevel125,
        ReachedLevel150,
        ReachedLevel175,
        FirstTimeMultiplayerGameWin,
        UnlockedBackgrounds,
        UnlockedTeams
    }
}
