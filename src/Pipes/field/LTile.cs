/*
 * A corner pipe whose two open sides are worked out again from its target angle after construction
 * and after every turn. Its fill sprite is turned, and mirrored when needed, so it follows the
 * bend from the side the flow entered.
 */
using ZalsaVik.support;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace Pipes.field {
	class LTile : Tile {
		public LTile(Sprite image, Sprite fillImage, Sprite idle, float rotation = 0)
			: base(image, fillImage, idle, rotation) {
			updateSides();
		}
		public override void rotateRight() {
			base.rotateRight();
			updateSides();
		}
		public override void rotateLeft() {
			base.rotateLeft();
			updateSides();
		}
		/// <summary>
		/// Rounds desiredRot to whole quarter turns; the +0.1 absorbs float error, e.g. 0.9999
		/// becomes 1.0999 and then 1. Each step moves the openings one side clockwise: 0 is BOTTOM
		/// and RIGHT, 1 is LEFT and BOTTOM. For a negative angle the +3 maps e.g. −π/2 (turns −0.9,
		/// truncated to 0) to 3, the same as 3π/2.
		/// </summary>
		private void updateSides() {
			openSides.Clear();
			float turns = desiredRot / (float)(Math.PI / 2) + 0.1f;
			int angle = (int)turns % 4;
			if (turns < 0) {
				angle += 3;
			}
			switch (angle) {
			case 0 :
				openSides.Add(Sides.BOTTOM);
				openSides.Add(Sides.RIGHT);
				break;
			case 1 :
				openSides.Add(Sides.LEFT);
				openSides.Add(Sides.BOTTOM);
				break;
			case 2 :
				openSides.Add(Sides.TOP);
				openSides.Add(Sides.LEFT);
				break;
			case 3 :
				openSides.Add(Sides.RIGHT);
				openSides.Add(Sides.TOP);
				break;
			default :
				throw new ArgumentOutOfRangeException("rotation");
			}
		}
		/// <summary>
		/// The rotation lines the fill up with the entry side, as in CrossTile. flip mirrors the
		/// fill when the corner's other opening lies on the mirrored side, e.g. entering from
		/// BOTTOM with LEFT open.
		/// </summary>
		protected override void setFillRot() {
			if (sourceSide == Sides.BOTTOM) {
				if (openSides.Contains(Sides.LEFT)) {
					flip = SpriteEffects.FlipHorizontally;
				}
				FillImage.Rotation = 0;
			}
			else if (sourceSide == Sides.TOP) {
				if (openSides.Contains(Sides.RIGHT)) {
					flip = SpriteEffects.FlipHorizontally;
				}
				FillImage.Rotation = (float)Math.PI;
			}
			else if (sourceSide == Sides.LEFT) {
				if (openSides.Contains(Sides.TOP)) {
					flip = SpriteEffects.FlipHorizontally;
				}
				FillImage.Rotation = (float)(Math.PI / 2);
			}
			else if (sourceSide == Sides.RIGHT) {
				if (openSides.Contains(Sides.BOTTOM)) {
					flip = SpriteEffects.FlipHorizontally;
				}
				FillImage.Rotation = (float)(3 * Math.PI / 2);
			}
		}
	}
}
