/*
 * Runs one command handed in through SetCommand and logs any exception it throws, with its full
 * details, before passing it on.
 */
using System;
using LanlaZa.MiraVia.Integration.Infrastructure.Commands;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.Commands
{
  internal class CommandInvoker : ICommandInvoker
  {
    private ICommand _command;
    private CommonCADLog _logger;

    /// <summary>
    /// Must be called before ExecuteCommand; a later call replaces both the command and the logger.
    /// </summary>
    public void SetCommand(ICommand command, CommonCADLog logger)
    {
      _command = command ?? throw new ArgumentNullException(nameof(command));
      _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void ExecuteCommand()
    {
      try
      {
        _command.Execute();
      }
      catch (Exception ex)
      {

        _logger.WriteLog("Error while executing a command: " + ex.ToString());
        // Logs the failure and rethrows it with its original stack trace.
        throw;
      }
    }
  }
}
