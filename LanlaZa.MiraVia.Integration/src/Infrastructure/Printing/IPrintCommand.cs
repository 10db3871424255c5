/*
 * Command that also exposes the print settings it acts on.
 */
using LanlaZa.MiraVia.Integration.Infrastructure.Commands;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public interface IPrintCommand : ICommand
{
    IPrintSettings PrintSettings { get; }
}
