/*
 * Pairs a Mesh with its mount direction as a Model bound to an IPrinterFacade. The constructor
 * rejects a null mesh or a null direction, so both properties are always set.
 */
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;

namespace LanlaZa.MiraVia.Integration.Server.Printing;

class StlModel : Model
{
    public Mesh InfrastructureDependentModel { get; }

    public DirectionVector MountDirection { get; }

    public StlModel(Mesh model, DirectionVector mountDirection, IPrinterFacade printerFacade) : base(printerFacade)
    {
        InfrastructureDependentModel = model ?? throw new ArgumentNullException(nameof(model));
        MountDirection = mountDirection ?? throw new ArgumentNullException(nameof(mountDirection));
    }
}
