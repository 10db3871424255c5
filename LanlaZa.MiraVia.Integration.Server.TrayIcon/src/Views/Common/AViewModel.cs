/*
 * Base view model that sets itself as the window's DataContext and forwards show, hide, close and
 * drag calls while tracking IsOpen. It captures the dispatcher of the constructing thread, so
 * Close still closes the window on that thread. IsOpen becomes true on Show or ShowDialog and
 * false on Close or the window's Closed event.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;

public abstract class AViewModel : IViewModel
{
    private readonly IWindow _window;
    private readonly Dispatcher _dispatcher;

    public bool IsOpen { get; private set; }

    public AViewModel(IWindow window)
    {
        _dispatcher = Dispatcher.CurrentDispatcher;

        _window = window ?? throw new ArgumentNullException(nameof(window));
        _window.DataContext = this;
        IsOpen = false;
        _window.Closed += _window_Closed;
    }

    private void _window_Closed(object? sender, EventArgs e) => IsOpen = false;

    public bool Activate() => _window.Activate();

    public void Close()
    {
        if (IsOpen)
        {
            _dispatcher.Invoke(() => _window.Close());
            IsOpen = false;
        }
    }

    public void DragMove() => _window.DragMove();

    public void Hide() => _window.Hide();

    public void Show()
    {
        this.IsOpen = true;
        _window.Show();
    }

    public bool? ShowDialog()
    {
        this.IsOpen = true;
        return _window.ShowDialog();
    }
}
