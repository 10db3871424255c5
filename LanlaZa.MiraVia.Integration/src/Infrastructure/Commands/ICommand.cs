/*
 * Minimal command contract: one parameterless Execute that returns nothing.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Commands;
public interface ICommand
{
    void Execute();
}
