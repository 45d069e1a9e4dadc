// Stands in for Unity's math types (UnityEngine.Rect), written from the game's calls: a 2D rectangle given by
// its corner (x, y) and its size, as Unity 5 computes it.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stores a rectangle as corner and size fields; the min, max, position, size and center
    /// properties are all derived from those four floats, and Contains includes the min edges but
    /// excludes the max edges.
    /// </summary>
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        // Setting a min edge keeps the opposite edge where it was.
        public float xMin
        {
            get { return x; }
            set { float oldMax = xMax; x = value; width = oldMax - x; }
        }

        public float yMin
        {
            get { return y; }
            set { float oldMax = yMax; y = value; height = oldMax - y; }
        }

        public float xMax
        {
            get { return x + width; }
            set { width = value - x; }
        }

        public float yMax
        {
            get { return y + height; }
            set { height = value - y; }
        }

        public Vector2 position
        {
            get { return new Vector2(x, y); }
            set { x = value.x; y = value.y; }
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
            set { width = value.x; height = value.y; }
        }

        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        }

        public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Rect)) return false;
            Rect o = (Rect)other;
            return x.Equals(o.x) && y.Equals(o.y) && width.Equals(o.width) && height.Equals(o.height);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return "(x:" + MathFormat.Fixed(x, "F2") + ", y:" + MathFormat.Fixed(y, "F2") + ", width:" + MathFormat.Fixed(width, "F2") + ", height:" + MathFormat.Fixed(height, "F2") + ")";
        }
    }
}
