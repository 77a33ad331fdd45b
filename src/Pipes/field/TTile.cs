using System;
using Microsoft.Xna.Framework.Graphics;

using ZalsaVik.support;

namespace Pipes.field
{
	/*
	 * a t tile has rotation values that range from 0 to 3pi/2 with intervals of pi/2
	 * rotation determines the abs& orientation of the "side pieces" of the tile
	 * a rotation of 0 has the side pieces left & right, with the base upwards
	 * a rotation of pi/2 has the side pieces up & down, with the base to the left
	 * a rotation of pi has the side pieces  right & left, with the base downwards
	 * a rotation of 3pi/2 has the side pieces down & up, with the base to the right
	 */
	class TTile : Tile
	{
		private Sprite NormFill;
		private Sprite TFill;

		public TTile(Sprite image, Sprite fillImage1, Sprite fillImage2, Sprite idle, float rotation = 0) : base(image, fillImage1, idle, rotation)
		{
			updateSides ();
			NormFill = fillImage1;
			TFill = fillImage2;
		}

		public override void rotateRight() {
			base.rotateRight ();
			updateSides ();
		}

		public override void rotateLeft() {
			base.rotateLeft ();
			updateSides ();
		}

		private void updateSides() {
			openSides.Clear ();
			float turns = (desiredRot / (float)(Math.PI/2)) + .1f;
			int angle = (int)turns % 4;
			if (turns < 0)
				angle += 3;
			switch (angle) {
			case 0:
				openSides.Add (Sides.BOTTOM);
				openSides.Add (Sides.RIGHT);
				openSides.Add (Sides.LEFT);
				break;
			case 1:
				openSides.Add (Sides.LEFT);
				openSides.Add (Sides.BOTTOM);
				openSides.Add (Sides.TOP);
				break;
			case 2:
				openSides.Add (Sides.TOP);
				openSides.Add (Sides.LEFT);
				openSides.Add (Sides.RIGHT);
				break;
			case 3:
				openSides.Add (Sides.RIGHT);
				openSides.Add (Sides.TOP);
				openSides.Add (Sides.BOTTOM);
				break;
			default:
				throw new ArgumentOutOfRangeException ("rotation");
			}
		}

		protected override void setFillRot()
		{
			float turns = (desiredRot / (float)(Math.PI/2)) + .1f;
			int angle = (int)turns % 4;
			if (turns < 0)
				angle += 3;
			if (angle == 0 && sourceSide == Sides.BOTTOM || angle == 1 && sourceSide == Sides.LEFT || angle == 2 &&
				sourceSide == Sides.TOP || angle == 3 && sourceSide == Sides.RIGHT) {
				FillImage = TFill;
				FillImage.Rotation = angle * (float) (Math.PI / 2.0);
			}
			else {
				if (sourceSide == Sides.LEFT) {
					if (openSides.Contains (Sides.TOP))
						flip = SpriteEffects.FlipVertically;
					FillImage.Rotation = 0;
				}
				else if (sourceSide == Sides.RIGHT) {
					if (openSides.Contains (Sides.BOTTOM))
						flip = SpriteEffects.FlipVertically;
					FillImage.Rotation = (float)(Math.PI);
				}
				else if (sourceSide == Sides.TOP) {
					if (openSides.Contains (Sides.RIGHT))
						flip = SpriteEffects.FlipVertically;
					FillImage.Rotation = (float)(Math.PI/2.0);
				}
				else if (sourceSide == Sides.BOTTOM) {
					if (openSides.Contains (Sides.LEFT))
						flip = SpriteEffects.FlipVertically;
					FillImage.Rotation = (float)(Math.PI*1.5);
				}
			}
		}
  	}
}
