/*
 * Abstract print command whose constructor rejects null settings with ArgumentNullException, so
 * PrintSettings is never null; subclasses supply Execute.
 */
using System;
using LanlaZa.MiraVia.Integration.Infrastructure.Commands;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public abstract class ABasePrintCommand : IPrintCommand
{
    public ABasePrintCommand(IPrintSettings printSettings)
    {
        PrintSettings = printSettings ?? throw new ArgumentNullException(nameof(printSettings));
    }

    public IPrintSettings PrintSettings { get; }

    public abstract void Execute();
}
