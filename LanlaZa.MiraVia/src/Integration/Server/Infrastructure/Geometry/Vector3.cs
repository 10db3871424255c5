using LanlaZa.MiraVia.Api.Protocol.V1;

namespace LanlaZa.MiraVia.Integration.Server.Infrastructure.Geometry;

/// <summary>
/// A point or direction in 3D space, used to turn meshes with TransformationMatrix.
/// </summary>
public readonly struct Vector3
{
    public double X { get; }
    public double Y { get; }
    public double Z { get; }

    public Vector3(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public Vector3(Point3d point) : this(point.X, point.Y, point.Z)
    {
    }

    public Vector3(DirectionVector direction) : this(direction.X, direction.Y, direction.Z)
    {
    }

    public double Length() => Math.Sqrt(Dot(this));

    public double Dot(Vector3 other) => X * other.X + Y * other.Y + Z * other.Z;

    public Vector3 Cross(Vector3 other) => new(
        Y * other.Z - Z * other.Y,
        Z * other.X - X * other.Z,
        X * other.Y - Y * other.X);

    public Vector3 Normalize()
    {
        var length = Length();
        return new Vector3(X / length, Y / length, Z / length);
    }

    /// <summary>
    /// A vector perpendicular to this one; it is zero only for the zero vector.
    /// </summary>
    public Vector3 MakeOrthogonalVector() => Math.Abs(X) > Math.Abs(Z) ? new Vector3(-Y, X, 0) : new Vector3(0, -Z, Y);

    /// <summary>
    /// The cosine of the angle between a and b, kept within -1..1 so that Math.Acos never gets a
    /// value that rounding pushed just outside.
    /// </summary>
    public static double AngleCos(Vector3 a, Vector3 b) => Math.Max(-1, Math.Min(1, a.Dot(b) / (a.Length() * b.Length())));

    public Point3d ToPoint() => new() { X = X, Y = Y, Z = Z };
}
