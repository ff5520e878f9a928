/*
 * Placeable obstacle whose sprite is chosen on Start from the loaded scene's build index. The
 * sprite is loaded from Resources at "Obstacle/" plus an ObstacleImage name. SetImage does the
 * same for a number cast to ObstacleImage. Activate shows the obstacle and places it in a cell;
 * Deactivate hides it and raises Destroyed with its position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GoopEscape.Logic.GameField
{
    public class Obstacle : Placeable
    {
        [SerializeField]
        private ObstacleImage obstacleImage;

        public ObstacleImage ObstacleImage
        {
            get { return obstacleImage; }
            set { obstacleImage = value; }
        }

        private void Start()
        {
            // Application.loadedLevel is the build index of the current scene.
            SetImageByLevelIndex(Application.loadedLevel);
        }

        public void SetImage(int number)
        {
			
            Image image = this.gameObject.GetComponent<Image>();
            // A number with no matching ObstacleImage member turns into its digits as text, so the
            // path names no existing sprite.
            image.sprite = Resources.Load<Sprite>("Obstacle/" + (ObstacleImage)number);
        }

        private void SetImageByLevelIndex(int index)
        {
            Image image = this.gameObject.GetComponent<Image>();

            if (image == null)
            {
                return;
            }

			// The ranges cover indices 1 to 180 without gaps. Index 0 or anything above 180 keeps
			// the sprite already on the Image. For example, index 50 falls in 47 to 65 and loads
			// the L sprite.
			if (index >= 1  && index <= 29)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.E);
			}
			else if (index >= 30  && index <= 46)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.N);
			}
			else if (index >= 47  && index <= 65)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.L);
			}
			else if (index >= 66  && index <= 83)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.M);
			}
			else if (index >= 84  && index <= 98)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.H);
			}
			else if (index >= 99  && index <= 106)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.J);
			}
			else if (index >= 107 && index <= 122)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.A);
			}
			else if (index >= 123 && index <= 135)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.G);
			}
			else if (index >= 136 && index <= 146)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.F);
			}
			else if (index >= 147 && index <= 160)
			{
				// Reuses the same image as the 66 to 83 range.
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.M);
			}
			else if (index >= 161 && index <= 180)
			{
				image.sprite = Resources.Load<Sprite>("Obstacle/" + GoopEscape.Logic.GameField.ObstacleImage.O);
			}
        }

        #region implemented abstract members of Placeble
        /// <summary>
        /// Starts with an empty handler, so Deactivate can raise it when nothing has subscribed.
        /// </summary>
        public override event System.Action<IPlaceable, Vector3> Destroyed = (x, y) => { };
        public override void Activate(ICell cell)
        {
            gameObject.SetActive(true);
            // Placing through the cell makes the cell subscribe to this obstacle's Removed event.
            cell.Place(this);
        }

        public override void Deactivate()
        {
            gameObject.SetActive(false);
            // Raised after the object is hidden, with its current world position.
            Destroyed(this, transform.position);
        }
        #endregion
    }



}
