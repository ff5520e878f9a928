/*
 * Shows the number of star objects given in the target: every star in the list is hidden first,
 * then the first Target.stars of them are turned on.
 */
namespace GoopEscape.View.Gui
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityLibrary.Additions;
    using UnityLibrary.View;

    public sealed class MapStarsViewer : BaseTargetViewer<MapStarsViewer.MapStarsViewerData>
    {
        [SerializeField]
        private List<GameObject> stars = new List<GameObject>();

        public override void Show(MapStarsViewerData target)
        {
            // Hiding comes before base.Show and the null check, so a null target leaves every star
            // off.
            foreach (GameObject star in stars)
            {
                GameObjectHelper.SetActive(star, false);
            }

            base.Show(target);

            if (Target == null)
            {
                return;
            }

            for (int i = 0; i < Target.stars; i++)
            {
                // ElementAtOrDefault gives null for indexes past the list, so a count larger than
                // the list passes null for the extra stars. A count of zero or less turns none on.
                GameObjectHelper.SetActive(stars.ElementAtOrDefault(i), true);
            }
        }

        public sealed class MapStarsViewerData
        {
            public readonly int stars;

            public MapStarsViewerData(int stars)
            {
                this.stars = stars;
            }
        }
    }
}
