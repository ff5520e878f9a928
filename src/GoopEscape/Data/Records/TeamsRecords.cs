/*
 * Database record linking an integer team id to a Goop prefab; the serialized field named
 * teamSprite is what TeamPrefab returns.
 */
using ValviLix.UnityDatabase.Records;
using GoopEscape.Logic.Goops;
using UnityEngine;

namespace GoopEscape.Data.Records
{
    [System.Serializable]
    public class TeamsRecords : BaseRecord
    {
        [SerializeField]
        private Goop teamSprite;

        [SerializeField]
        private int teamId;

        public Goop TeamPrefab
        {
            get { return teamSprite; }
        }

        public int TeamId { get { return teamId; } }
    }
}
