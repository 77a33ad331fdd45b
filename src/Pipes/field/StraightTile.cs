using System;
using System.Linq;


using Microsoft.Xna.Framework.Graphics;

using ZalsaVik.support;

namespace Pipes.field
{
	/*
	 * a straight tile has a rotation that gives it an angle
	 * a rotation of 0 or pi results in a horizontal piece
	 * a rotation of pi/2 or 3pi/2 gives a vertical piece
	 */
	class StraightTile : Tile
	{
		public StraightTile(Sprite image, Sprite fillImage, float rotation = 0) : base (image, fillImage, rotation)
		{
			int angle = (int)((rotation / (float)(Math.PI/2)) + .1f);
			if (angle % 2 == 0)
			{
				openSides.Add (Sides.LEFT);
				openSides.Add (Sides.RIGHT);
				sourceSide = Sides.LEFT;
			}
			else
			{
				openSides.Add (Sides.TOP);
				openSides.Add (Sides.BOTTOM);
				sourceSide = Sides.BOTTOM;
			}	
		}

		public StraightTile(Sprite image, Sprite fillImage, Sprite full, float rotation = 0) : base (image, fillImage, full, rotation)
		{
			int angle = (int)((rotation / (float)(Math.PI/2)) + .1f);
			if (angle % 2 == 0)
			{
				openSides.Add (Sides.LEFT);
				openSides.Add (Sides.RIGHT);
				sourceSide = Sides.LEFT;
			}
			else
			{
				openSides.Add (Sides.TOP);
				openSides.Add (Sides.BOTTOM);
				sourceSide = Sides.BOTTOM;
			}	
		}

		public override void rotateRight() {
			base.rotateRight ();
			toggleSides ();
		}

		public override void rotateLeft() {
			base.rotateLeft ();
			toggleSides ();
		}

		private void toggleSides() {
			if (openSides.Contains (Sides.LEFT)) {
				openSides.Clear ();
				openSides.Add (Sides.TOP);
				openSides.Add (Sides.BOTTOM);
			} else {
				openSides.Clear ();
				openSides.Add (Sides.LEFT);
				openSides.Add (Sides.RIGHT);
			}
		}
	}
}
