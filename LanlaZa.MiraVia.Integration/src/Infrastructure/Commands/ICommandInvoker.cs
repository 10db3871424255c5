/*
 * Contract for storing a command together with its CommonCADLog logger, and executing it.
 */
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Commands;

public interface ICommandInvoker
{
    void SetCommand(ICommand command, CommonCADLog logger);

    void ExecuteCommand();
}
