/*
 * A pipe tile open on all four sides, so flow can enter from any side and leave by the others. Its
 * rotation overrides add nothing to the base, and the sides set here are never rewritten in this
 * class.
 */
using ZalsaVik.support;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace Pipes.field
{
    class CrossTile : Tile
    {
        public CrossTile(Sprite image, Sprite fillImage, Sprite idle, float rotation = 0.0f) : base(image, fillImage, idle, rotation)
        {
            openSides.Add(Sides.BOTTOM);
            openSides.Add(Sides.LEFT);
            openSides.Add(Sides.TOP);
            openSides.Add(Sides.RIGHT);
        }
        public override void rotateRight()
        {
            base.rotateRight();
        }
        public override void rotateLeft()
        {
            base.rotateLeft();
        }
        /// <summary>
        /// Turns the fill sprite to face the side the flow came in from: BOTTOM is 0, TOP a half
        /// turn, LEFT a quarter turn and RIGHT three quarters, so the fill grows away from its
        /// source.
        /// </summary>
        protected override void setFillRot()
        {
            if (sourceSide == Sides.BOTTOM)
            {
                FillImage.Rotation = 0;
            }
            else if (sourceSide == Sides.TOP)
            {
                FillImage.Rotation = (float)Math.PI;
            }
            else if (sourceSide == Sides.LEFT)
            {
                FillImage.Rotation = (float)(Math.PI / 2);
            }
            else if (sourceSide == Sides.RIGHT)
            {
                FillImage.Rotation = (float)(3 * Math.PI / 2);
            }
        }
    }
}
