// Stands in for Unity's math types (UnityEngine.Quaternion), written from the game's calls: a unit quaternion
// rotation in Unity's left-handed frame. Euler angles are degrees applied in Unity's order: z, then x, then y.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Represents a rotation as four floats and builds it in a few ways: Euler multiplies three
    /// AngleAxis rotations, and LookRotation forms a right, up and forward basis from cross
    /// products and hands it to FromAxes. FromAxes reads the quaternion off that matrix by its
    /// trace or, failing that, its largest diagonal term. Reading eulerAngles goes the other way
    /// through ToEuler, which normalizes, rebuilds the matrix entries it needs, handles the
    /// straight up and straight down cases apart, and wraps each angle through WrapDegrees. Lerp
    /// and Slerp both clamp t and take the shorter way round, and Slerp falls back to the
    /// normalized lerp when the absolute dot is above 0.9995. == compares by dot product, while
    /// Equals compares the fields exactly.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>The rotation as Euler angles in degrees, each in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            // Unity rotates about z first, then x, then y (all in world axes): q = qy * qx * qz.
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (len < 1e-12)
                return identity;
            double half = angle * (Math.PI / 180.0) * 0.5;
            double s = Math.Sin(half) / len;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = Dot(rotation, rotation);
            if (n <= 0f)
                return rotation;
            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        /// <summary>The rotation whose z axis points along forward and whose y axis leans towards upwards.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude < 1e-10f)
                return identity;
            Vector3 r = Vector3.Cross(upwards, f);
            if (r.sqrMagnitude < 1e-10f)
            {
                // upwards is parallel to forward: any perpendicular will do.
                r = Vector3.Cross(Mathf.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            return FromAxes(r, u, f);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return LerpUnclampedInternal(a, b, Mathf.Clamp01(t));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            double sign = 1.0;
            if (dot < 0.0)
            {
                dot = -dot;
                sign = -1.0;
            }
            if (dot > 0.9995)
                return LerpUnclampedInternal(a, b, t);
            double theta = Math.Acos(dot);
            double sinTheta = Math.Sin(theta);
            double wa = Math.Sin((1.0 - t) * theta) / sinTheta;
            double wb = sign * Math.Sin(t * theta) / sinTheta;
            return new Quaternion((float)(a.x * wa + b.x * wb), (float)(a.y * wa + b.y * wb),
                                  (float)(a.z * wa + b.z * wb), (float)(a.w * wa + b.w * wb));
        }

        private static Quaternion LerpUnclampedInternal(Quaternion a, Quaternion b, float t)
        {
            // Normalized linear interpolation along the shorter way round.
            float sign = Dot(a, b) < 0f ? -1f : 1f;
            float s = 1f - t;
            float bt = sign * t;
            Quaternion q = new Quaternion(a.x * s + b.x * bt, a.y * s + b.y * bt, a.z * s + b.z * bt, a.w * s + b.w * bt);
            float len = (float)Math.Sqrt(Dot(q, q));
            if (len < 1e-12f)
                return identity;
            return new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 0.999999f; }
        public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Quaternion)) return false;
            Quaternion q = (Quaternion)other;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return "(" + MathFormat.Fixed(x, "F1") + ", " + MathFormat.Fixed(y, "F1") + ", " + MathFormat.Fixed(z, "F1") + ", " + MathFormat.Fixed(w, "F1") + ")";
        }

        // The rotation taking the world axes to r, u, f (the columns of its matrix).
        private static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
        {
            double m00 = r.x, m10 = r.y, m20 = r.z;
            double m01 = u.x, m11 = u.y, m21 = u.z;
            double m02 = f.x, m12 = f.y, m22 = f.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
        }

        // Euler angles (degrees, 0..360) for the z, x, y order, read off the rotation matrix.
        private static Vector3 ToEuler(Quaternion q)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-12)
                return Vector3.zero;
            double x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n;

            double m00 = 1.0 - 2.0 * (y * y + z * z);
            double m02 = 2.0 * (x * z + w * y);
            double m10 = 2.0 * (x * y + w * z);
            double m11 = 1.0 - 2.0 * (x * x + z * z);
            double m12 = 2.0 * (y * z - w * x);
            double m20 = 2.0 * (x * z - w * y);
            double m22 = 1.0 - 2.0 * (x * x + y * y);

            double ex, ey, ez;
            double sx = -m12;
            if (sx >= 0.9999999)
            {
                // Looking straight down: y and z turn about the same axis, so all of it goes to y.
                ex = Math.PI / 2.0;
                ey = Math.Atan2(-m20, m00);
                ez = 0.0;
            }
            else if (sx <= -0.9999999)
            {
                ex = -Math.PI / 2.0;
                ey = Math.Atan2(-m20, m00);
                ez = 0.0;
            }
            else
            {
                ex = Math.Asin(sx);
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        private static float WrapDegrees(double radians)
        {
            double deg = radians * (180.0 / Math.PI);
            deg %= 360.0;
            if (deg <= 0.0)
                deg += 360.0; // also turns -0 into 360, wrapped to 0 below
            float f = (float)deg;
            return f >= 360f ? 0f : f;
        }
    }
}
