/*
 * Contract for a printable model with a material, names and a read-only rotated counterpart.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public interface IModel
{
    IModel RotatedModel { get; }
    IModelMaterial Material { get; set; }
    string ModelName { get; set; }
    string IndicationType { get; set; }
}
