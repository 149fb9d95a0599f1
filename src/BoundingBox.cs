/*
 * Axis-aligned rectangle that stores its min and max corners, its center and its size. Teleport
 * sets all of these from a new top-left corner. Move shifts only min and max. The static tests
 * compare edges with strict less-than, so boxes whose edges only touch still count as overlapping.
 * The three getMinimum methods all compute the same push-out vector and differ only in which axis
 * they keep. All three use the one static scratch field difference.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class BoundingBox
    {
        public Vector2 min;
        public Vector2 max;
        public Vector2 center;
        public float width;
        public float height;
        /// <summary>
        /// Scratch value holding the penetration toward positive coordinates between steps of a
        /// getMinimum call. It has no meaning outside a call.
        /// </summary>
        protected static float difference;

        /// <summary>
        /// Width and height are stored first because Teleport derives max and center from them.
        /// </summary>
        public BoundingBox(Vector2 position, float width, float height)
        {
            this.width = width;
            this.height = height;
            this.Teleport(ref position);
        }
        public BoundingBox(float width, float height) : this(Vector2.Zero, width, height) { }

        /// <summary>
        /// min stays fixed and max is recomputed from it. center is not touched, so it keeps the
        /// old size's midpoint until the next Teleport.
        /// </summary>
        public void SetDimensions(float newWidth, float newHeight)
        {
            width = newWidth;
            height = newHeight;

            max.X = min.X + width;
            max.Y = min.Y + height;
        }

        /// <summary>
        /// Example: position (10,20) with width 32 and height 16 gives max (42,36) and center
        /// (26,28).
        /// </summary>
        public void Teleport(ref Vector2 position)
        {
            min.X = position.X;
            min.Y = position.Y;

            max.X = position.X + width;
            max.Y = position.Y + height;

            center.X = min.X + (width * 0.5f);
            center.Y = min.Y + (height * 0.5f);
        }
        public void Teleport(float newx, float newy)
        {
            min.X = newx;
            min.Y = newy;

            max.X = newx + width;
            max.Y = newy + height;

            center.X = min.X + (width * 0.5f);
            center.Y = min.Y + (height * 0.5f);
        }
        /// <summary>
        /// Only min and max shift, so center stays where the last Teleport left it.
        /// </summary>
        public void Move(ref Vector2 adjustment)
        {
            min.X += adjustment.X;
            min.Y += adjustment.Y;

            max.X += adjustment.X;
            max.Y += adjustment.Y;
        }
        public void Move(float xAdj, float yAdj)
        {
            min.X += xAdj;
            min.Y += yAdj;

            max.X += xAdj;
            max.Y += yAdj;
        }

        /// <summary>
        /// Tests the shared cursor box Input.inputBox against One and reports the overlap through
        /// output.
        /// </summary>
        public static void CursorCollision(BoundingBox One, out bool output)
        {
            if (checkCollision(ref Input.inputBox, One))
            {
                output = true;
                return;
            }
            output = false;
        }

        /// <summary>
        /// Returns the zero vector when the boxes are apart. Otherwise each axis first gets the
        /// negative push -(left.max - right.min), which is replaced by right.max - left.min when
        /// that is smaller. The axis with the larger magnitude is then zeroed, and on a tie X is
        /// kept. Example: left (0,0)-(10,10) and right (8,5)-(20,20) give X -2 and Y -5, so the
        /// result is (-2,0).
        /// </summary>
        public static void getMinimumCollisionDistance(BoundingBox left, BoundingBox right, out Vector2 result)
        {
            result.X = 0;
            result.Y = 0;

            if (left.max.X < right.min.X)
            {
                return;
            }

            if (right.max.X < left.min.X)
            {
                return;
            }

            if (left.max.Y < right.min.Y)
            {
                return;
            }

            if (right.max.Y < left.min.Y)
            {
                return;
            }

            result.X = -(left.max.X - right.min.X);
            difference = right.max.X - left.min.X;

            if (difference < Math.Abs(result.X))
            {
                result.X = difference;
            }

            result.Y = -(left.max.Y - right.min.Y);
            difference = right.max.Y - left.min.Y;

            if (difference < Math.Abs(result.Y))
            {
                result.Y = difference;
            }

            if (Math.Abs(result.X) > Math.Abs(result.Y))
            {
                result.X = 0;
            }
            else
            {
                result.Y = 0;
            }
        }

        /// <summary>
        /// Same push computation, but X is dropped only when its magnitude beats Y and also exceeds
        /// 6. Example: X -5 and Y -3 keep X and give (-5,0).
        /// </summary>
        public static void getMinimumSlideDistance(BoundingBox left, BoundingBox right, out Vector2 result)
        {
            result.X = 0;
            result.Y = 0;

            if (left.max.X < right.min.X)
            {
                return;
            }

            if (right.max.X < left.min.X)
            {
                return;
            }

            if (left.max.Y < right.min.Y)
            {
                return;
            }

            if (right.max.Y < left.min.Y)
            {
                return;
            }

            result.X = -(left.max.X - right.min.X);
            difference = right.max.X - left.min.X;

            if (difference < Math.Abs(result.X))
            {
                result.X = difference;
            }

            result.Y = -(left.max.Y - right.min.Y);
            difference = right.max.Y - left.min.Y;

            if (difference < Math.Abs(result.Y))
            {
                result.Y = difference;
            }

            if (Math.Abs(result.X) > Math.Abs(result.Y) && Math.Abs(result.X) > 6)
            {
                result.X = 0;
            }
            else
            {
                result.Y = 0;
            }
        }

        /// <summary>
        /// Body is identical to getMinimumSlideDistance, including the threshold of 6 on the X
        /// magnitude.
        /// </summary>
        public static void getMinimumSlipDistance(BoundingBox left, BoundingBox right, out Vector2 result)
        {
            result.X = 0;
            result.Y = 0;

            if (left.max.X < right.min.X)
            {
                return;
            }

            if (right.max.X < left.min.X)
            {
                return;
            }

            if (left.max.Y < right.min.Y)
            {
                return;
            }

            if (right.max.Y < left.min.Y)
            {
                return;
            }

            result.X = -(left.max.X - right.min.X);
            difference = right.max.X - left.min.X;

            if (difference < Math.Abs(result.X))
            {
                result.X = difference;
            }

            result.Y = -(left.max.Y - right.min.Y);
            difference = right.max.Y - left.min.Y;

            if (difference < Math.Abs(result.Y))
            {
                result.Y = difference;
            }

            if (Math.Abs(result.X) > Math.Abs(result.Y) && Math.Abs(result.X) > 6)
            {
                result.X = 0;
            }
            else
            {
                result.Y = 0;
            }
        }

        /// <summary>
        /// Returns false at the first axis on which the boxes are separated. left is passed by ref
        /// but never reassigned.
        /// </summary>
        public static bool checkCollision(ref BoundingBox left, BoundingBox right)
        {
            if (left.max.X < right.min.X)
            {
                return false;
            }

            if (right.max.X < left.min.X)
            {
                return false;
            }

            if (left.max.Y < right.min.Y)
            {
                return false;
            }

            if (right.max.Y < left.min.Y)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The rectangle's far edges are taken as X+Width and Y+Height.
        /// </summary>
        public static bool checkCollision(BoundingBox left, Rectangle right)
        {
            if (left.max.X < right.X)
            {
                return false;
            }

            if (right.X + right.Width < left.min.X)
            {
                return false;
            }

            if (left.max.Y < right.Y)
            {
                return false;
            }

            if (right.Y + right.Height < left.min.Y)
            {
                return false;
            }

            return true;
        }
    }
}
