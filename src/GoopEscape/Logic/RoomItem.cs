/*
 * Holds one room participant for display: a server id, a name that falls back to the id, an
 * optional avatar and a participation flag.
 */
using System;
using UnityEngine;
using UnityLibrary.View;

namespace GoopEscape.Logic
{
    public class RoomItem : IViewerTarget
    {
        private string name = string.Empty;
        public string Id { get; private set; }

        public string Name
        {
            get
            {
                // Setting Name to an empty string restores the fallback, e.g. id "42" with no name
                // reads as "42".
                return name == string.Empty ? Id : name;
            }
            set
            {
                name = value;
            }
        }

        public Sprite Avatar { get; set; }

        public bool Participation { get; set; }

        public RoomItem(string id, bool participation)
        {
            Id = id;
            Participation = participation;
        }

        Type IViewerTarget.TargetType
        {
            get { return GetType(); }
        }

        object IViewerTarget.Target
        {
            get { return this; }
        }
    }
}
