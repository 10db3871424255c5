/*
 * Read-only material description whose name, color and transparency are all strings.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public interface IModelMaterial
{
    string Name { get; }
    string Color { get; }
    string Transparency { get; }
}
