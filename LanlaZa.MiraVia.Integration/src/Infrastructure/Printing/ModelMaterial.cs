/*
 * Immutable material description with name, color and transparency as strings; the constructor
 * accepts any values, null included.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing
{
  public class ModelMaterial : IModelMaterial
  {
    public string Name { get; }

    public string Color { get; }

    public string Transparency { get; }

    public ModelMaterial(string name, string color, string transparency)
    {
      Name = name;
      Color = color;
      Transparency = transparency;
    }
  }
}
