/*
 * Base for printable models that carries a name, material and indication type, and gets its
 * rotated model from the printer facade.
 */
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;

namespace LanlaZa.MiraVia.Integration.Server.Printing
{

  public abstract class Model : IModel
  {
    private readonly IPrinterFacade _printerFacade;

    /// <summary>
    /// Calls the facade again on every read, so keep the result if it is needed twice.
    /// </summary>
    public IModel RotatedModel => RotateModel();
    public IModelMaterial Material { get; set; }
    public string ModelName { get; set; }

    public string IndicationType { get; set; }


    public Model(IPrinterFacade printerFacade)
    {
      _printerFacade = printerFacade ?? throw new ArgumentNullException(nameof(printerFacade));
    }

    private IModel RotateModel()
    {
      return _printerFacade.RotateModel(this);
    }
  }
}
