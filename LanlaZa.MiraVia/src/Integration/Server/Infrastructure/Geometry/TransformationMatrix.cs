/*
 * Holds a 3x4 affine matrix in row-major fields, with E03, E13 and E23 as the translation column,
 * and builds rotations that it applies to points and protobuf meshes.
 * BuildRotationToReorientDirection derives an axis and angle from two directions and passes them
 * to BuildRotationAroundAxis. Transform(Mesh) builds a new Mesh from the source and runs each
 * vertex through Transform(Vector3).
 */
namespace LanlaZa.MiraVia.Integration.Server.Infrastructure.Geometry;

public struct TransformationMatrix
{
    public double E00;
    public double E01;
    public double E02;
    public double E03;

    public double E10;
    public double E11;
    public double E12;
    public double E13;
    
    public double E20;
    public double E21;
    public double E22;
    public double E23;

    /// <summary>
    /// Only the diagonal is set; translation and off-diagonal fields stay zero.
    /// </summary>
    public static readonly TransformationMatrix Identity = new TransformationMatrix
    {
        E00 = 1, E11 = 1, E22 = 1
    };

    /// <summary>
    /// Rodrigues' rotation formula in matrix form, angle in radians, right-hand rule about the
    /// axis. Example: axis Z, angle pi/2 gives s=1, c=0, t=1, so E01=-1 and E10=1, and (1,0,0) maps
    /// to (0,1,0).
    /// </summary>
    public static TransformationMatrix BuildRotationAroundAxis(Vector3 axis, double angle)
    {
        // Normalizing lets callers pass an axis of any nonzero length.
        axis = axis.Normalize();

        var s = Math.Sin(angle);
        var c = Math.Cos(angle);
        var t = 1.0 - c;

        // Translation fields stay zero, so the result is a pure rotation about the origin.
        return new TransformationMatrix
        {
            E00 = axis.X * axis.X * t +        c,
            E01 = axis.X * axis.Y * t - axis.Z * s,
            E02 = axis.X * axis.Z * t + axis.Y * s,

            E10 = axis.X * axis.Y * t + axis.Z * s,
            E11 = axis.Y * axis.Y * t +        c, 
            E12 = axis.Y * axis.Z * t - axis.X * s,

            E20 = axis.X * axis.Z * t - axis.Y * s,
            E21 = axis.Y * axis.Z * t + axis.X * s,
            E22 = axis.Z * axis.Z * t +        c, 
        };
    }

    /// <summary>
    /// Returns the rotation turning the direction of source onto that of dest; only directions
    /// matter, not lengths.
    /// </summary>
    public static TransformationMatrix BuildRotationToReorientDirection(Vector3 source, Vector3 dest)
    {
        Vector3 axis = source.Cross(dest);
        
        // A near-zero cross product means parallel or opposite vectors, or a zero vector; the
        // negated comparison also routes NaN here.
        if (!(axis.Length() > 0.00000001))
        {
            // Same direction, or a zero vector making the dot product zero, needs no rotation.
            if (source.Dot(dest) >= 0)
                return Identity;
            
            // Reached only for opposite directions; a near-zero source has no direction worth
            // turning.
            if (source.Length() < 0.00000001)
                return Identity;
            
            // The cross product gives no axis for opposite vectors, so a half-turn about an axis
            // perpendicular to source is used.
            axis = source.MakeOrthogonalVector();
            return BuildRotationAroundAxis(axis, Math.PI);
        }

        axis = axis.Normalize();
        // Acos yields 0 to pi, and the cross-product axis fixes the sense. Example: source X, dest
        // Y gives axis Z, angle pi/2.
        var angle = Math.Acos(Vector3.AngleCos(source, dest));
        return BuildRotationAroundAxis(axis, angle);
    }

    /// <summary>
    /// Treats v as a point: the linear part plus the translation column.
    /// </summary>
    public Vector3 Transform(Vector3 v)
    {
        return new Vector3(
            E00 * v.X + E01 * v.Y + E02 * v.Z + E03,
            E10 * v.X + E11 * v.Y + E12 * v.Z + E13,
            E20 * v.X + E21 * v.Y + E22 * v.Z + E23);
    }

    public LanlaZa.MiraVia.Api.Protocol.V1.Mesh Transform(LanlaZa.MiraVia.Api.Protocol.V1.Mesh source)
    {
        var newMesh = new LanlaZa.MiraVia.Api.Protocol.V1.Mesh(source);
        for (int i = 0; i < newMesh.Vertices.Count; ++i)
        {
            // Each vertex goes through Vector3 for the math and back through ToPoint into the same
            // index.
            newMesh.Vertices[i] = Transform(new Vector3(newMesh.Vertices[i])).ToPoint();
        }

        return newMesh;
    }
}
