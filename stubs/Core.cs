// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.Core): the types and members the game calls.
using System;

namespace Sce.PlayStation.Core
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    // R, G, B, A: a sprite's colour multiplier.
    public struct Vector4
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public Vector4(float x, float y, float z, float w)
        {
            R = x;
            G = y;
            B = z;
            A = w;
        }
    }

    public struct Rectangle
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public Rectangle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public static class FMath
    {
        public const float PI = (float)Math.PI;
    }
}
