/*
 * Flickers the light whose radius lives in InGameState.lightRadius at this decal's index. A steady
 * phase holds the full radius for 60–254 updates. A flicker phase of 0–119 updates then cuts the
 * radius by a random amount scaled by |sin(levelTimer)| times the maximum. The result is written
 * back unless entity 1001's State is true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class LightDecal : Decal
    {
        private float max_radius;
        private float radius;
        private byte light;
        private bool flicker;
        private byte fadeRand;
        private byte fadeTimer;

        public LightDecal(ref Texture2D preTexture, int x, int y, float iScale, float iRotation, byte index, byte inBackground) :
            base(ref preTexture, x, y, iScale, iRotation, inBackground)
        {
            light = index;
            // Read once, so later writes to lightRadius never change the maximum.
            max_radius = InGameState.lightRadius[light];
            flicker = false;
            fadeRand = (byte)(TheFactory.rand.Next(60, 255));
            fadeTimer = 0;
        }

        public override void Update()
        {
            if (!flicker)
            {
                if (fadeTimer < fadeRand)
                {
                    radius = max_radius;
                    fadeTimer++;
                }
                else
                {
                    fadeRand = (byte)(TheFactory.rand.Next(0, 120));
                    fadeTimer = 0;
                    flicker = true;
                }
            }
            else
            {
                if (fadeTimer < fadeRand)
                {
                    // The cut is truncated to a whole number by the byte cast.
                    radius -= (byte)(TheFactory.rand.NextDouble() * Math.Abs(Math.Sin(InGameState.levelTimer) * max_radius));
                    // A negative radius wraps up by the maximum. With a maximum of 100, -20
                    // becomes 80.
                    if (radius < 0)
                    {
                        radius += max_radius;
                    }

                    fadeTimer++;
                }
                else
                {
                    fadeRand = (byte)(TheFactory.rand.Next(60, 255));
                    fadeTimer = 0;
                    flicker = false;
                }
            }

            // While entity 1001 is on, the shared radius is left alone, but this decal's timers
            // keep running.
            if (InGameState.entityList[1001].State != true)
            {
                InGameState.lightRadius[light] = this.radius;
            }
        }
    }
}
