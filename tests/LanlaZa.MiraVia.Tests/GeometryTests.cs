/*
 * Tests three pieces of geometry code: the rotation matrix that turns one direction onto another,
 * the turn that StlModel.RotatedModel applies to each indication type, and the binary STL layout
 * that Utils.SaveStl writes. Vectors are compared component by component to nine decimals through
 * AssertClose.
 */
using Autofac;
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.Core.DependencyInjection;
using LanlaZa.MiraVia.Integration.Server.Infrastructure;
using LanlaZa.MiraVia.Integration.Server.Infrastructure.Geometry;
using LanlaZa.MiraVia.Integration.Server.Printing;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

public class GeometryTests
{
    /// <summary>
    /// The cases cover a right angle, a direction at an arbitrary slant and two pairs of exactly
    /// opposite directions, where the source and target have a zero cross product.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0, 0, 1, 0)]
    [InlineData(0.3, -0.4, 0.8, 0, 0, 1)]
    [InlineData(0, 0, 1, 0, 0, -1)]
    [InlineData(2, 1, 0, -2, -1, 0)]
    public void BuildRotationToReorientDirection_MapsTheSourceOntoTheTarget(double sx, double sy, double sz, double dx, double dy, double dz)
    {
        var source = new Vector3(sx, sy, sz);
        var target = new Vector3(dx, dy, dz);

        var turned = TransformationMatrix.BuildRotationToReorientDirection(source, target).Transform(source);

        // Both sides are normalised because the target is only a direction and may differ in
        // length from the source.
        AssertClose(target.Normalize(), turned.Normalize());
        // A rotation must leave the length unchanged: the vector (2,1,0) must still have length √5
        // after it is turned.
        Assert.Equal(source.Length(), turned.Length(), 9);
    }

    /// <summary>
    /// Arch models turn their mount direction to -Z and other models to +Z. A splint is turned
    /// towards +Z tilted about the X axis by its angle plus 15 degrees (up to 90) or by 150 less
    /// its angle (above 90).
    /// </summary>
    [Theory]
    [InlineData("ArchModel", 37, 180)]
    [InlineData("Crown", 37, 0)]
    [InlineData("Splint", 30, 45)]
    [InlineData("Splint", 80, 95)]
    [InlineData("Splint", 120, 30)]
    public void RotatedModel_TurnsTheMountDirectionAlongZ(string indication, double degreesFromZ, double expectedTilt)
    {
        // The container is built from ServerModule only so that it can supply the IPrinterFacade
        // that StlModel needs.
        var builder = new ContainerBuilder();
        builder.RegisterModule<ServerModule>();
        using var scope = builder.Build().BeginLifetimeScope();
        var radians = degreesFromZ * Math.PI / 180;
        // The mount direction is a unit vector in the XZ plane at degreesFromZ from +Z; 30 degrees
        // gives (0.5, 0, 0.866).
        var mountDirection = new DirectionVector { X = Math.Sin(radians), Y = 0, Z = Math.Cos(radians) };
        // The second vertex sits at the tip of the mount direction, so after the turn it shows
        // where that direction went.
        var mesh = new Mesh { Vertices = { new Point3d(), new Point3d { X = mountDirection.X, Y = 0, Z = mountDirection.Z } } };

        IModel model = new StlModel(mesh, mountDirection, scope.Resolve<IPrinterFacade>()) { IndicationType = indication };
        var rotated = (StlModel)model.RotatedModel;

        var tilt = expectedTilt * Math.PI / 180;
        // The expected point is +Z tilted towards -Y: a 45 degree tilt gives (0, -0.707, 0.707),
        // and 180 degrees gives (0, 0, -1).
        AssertClose(new Vector3(0, -Math.Sin(tilt), Math.Cos(tilt)), new Vector3(rotated.InfrastructureDependentModel.Vertices[1]));
        // The turned model keeps the very same MountDirection object, not a rotated copy.
        Assert.Same(mountDirection, rotated.MountDirection);
    }

    [Fact]
    public void SaveStl_WritesTheBinaryLayout()
    {
        // The facet lists its vertices in the order 2, 0, 1, so the file must follow the facet's
        // indices and not the vertex list.
        var mesh = new Mesh
        {
            Vertices = { new Point3d { X = 1 }, new Point3d { Y = 2 }, new Point3d { Z = 3 } },
            Facets = { new Facet { V0Idx = 2, V1Idx = 0, V2Idx = 1, Normal = new DirectionVector { Z = 1 } } },
        };
        var path = Path.GetTempFileName();
        // The file starts out longer than the STL, so the final position check fails if SaveStl
        // leaves any of the old bytes in place.
        File.WriteAllBytes(path, new byte[500]);

        Utils.SaveStl(mesh, path);

        using var reader = new BinaryReader(File.OpenRead(path));
        // The layout is an 80-byte header of zeros, a 32-bit facet count, then per facet 12 floats
        // and a 16-bit attribute word: 80 + 4 + 50 = 134 bytes for this mesh.
        Assert.Equal(new byte[80], reader.ReadBytes(80));
        Assert.Equal(1, reader.ReadInt32());
        // The normal (0,0,1) comes first, then vertex 2 (0,0,3), vertex 0 (1,0,0) and vertex 1
        // (0,2,0).
        Assert.Equal(new float[] { 0, 0, 1, 0, 0, 3, 1, 0, 0, 0, 2, 0 }, Enumerable.Range(0, 12).Select(_ => reader.ReadSingle()));
        Assert.Equal(0, reader.ReadInt16());
        Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
    }

    private static void AssertClose(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.X, actual.X, 9);
        Assert.Equal(expected.Y, actual.Y, 9);
        Assert.Equal(expected.Z, actual.Z, 9);
    }
}
