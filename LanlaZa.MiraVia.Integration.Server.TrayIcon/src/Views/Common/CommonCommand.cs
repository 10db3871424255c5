/*
 * ICommand that forwards Execute to a given action and CanExecute to an optional predicate;
 * without a predicate the command is always executable.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    internal class CommonCommand : ICommand
    {
        private readonly Func<object, bool> _canExecute;
        private readonly Action<object> _execute;

        public event EventHandler? CanExecuteChanged;

        public CommonCommand(Action<object> command, Func<object, bool>? canExecute = null)
        {
            _canExecute = canExecute!;
            _execute = command;
        }

        public bool CanExecute(object? parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object? parameter) => _execute(parameter!);
    }
}
