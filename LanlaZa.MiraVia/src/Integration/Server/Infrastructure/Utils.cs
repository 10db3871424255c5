using LanlaZa.MiraVia.Api.Protocol.V1;

namespace LanlaZa.MiraVia.Integration.Server.Infrastructure
{
	public class Utils
	{
		/// <summary>
		/// Method for saving a custom mesh format to Binary STL.
		/// </summary>
		/// <param name="model">The model to save.</param>
		/// <param name="fileName">Name of the file to write to.</param>
		/// <param name="facetsToExport">The facets to export. If null, exports all facets in the model.</param>
		/// <remarks>
		/// It is assumed that the model is containing triangles where vertex ordering is counter-clockwise.
		/// </remarks>
		public static void SaveStl(Mesh model, string fileName, FacetIdList? facetsToExport = null)
		{
			// Create truncates an existing file, so no trailing bytes of a longer one remain.
			using var writeStream = new BinaryWriter(File.Create(fileName));

			var facets = facetsToExport == null
				? model.Facets.ToArray()
				: facetsToExport.Ids.Select(id => model.Facets[id]).ToArray();

			// Binary STL layout: an 80-byte header, a 32-bit facet count, then 50 bytes per facet
			// (12 floats plus a 2-byte attribute).
			var header = new byte[80];
			writeStream.Write(header);
			// Writing an int gives the 4-byte little-endian count the format expects.
			writeStream.Write(facets.Length);

			foreach (var facet in facets)
			{
				var normal = facet.Normal;

				WriteDirection(writeStream, normal);
				WriteVertex(writeStream, model.Vertices[facet.V0Idx]);
				WriteVertex(writeStream, model.Vertices[facet.V1Idx]);
				WriteVertex(writeStream, model.Vertices[facet.V2Idx]);

				// Attribute byte count, always zero here.
				writeStream.Write((short)0);
			}
		}

		private static void WriteDirection(BinaryWriter writer, DirectionVector direction)
		{
			writer.Write((float)direction.X);
			writer.Write((float)direction.Y);
			writer.Write((float)direction.Z);
		}

		private static void WriteVertex(BinaryWriter writer, Point3d vertex)
		{
			writer.Write((float)vertex.X);
			writer.Write((float)vertex.Y);
			writer.Write((float)vertex.Z);
		}
	}
}
