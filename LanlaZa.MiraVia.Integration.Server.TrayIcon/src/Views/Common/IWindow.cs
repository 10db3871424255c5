namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common
{
    using System;

    /// <summary>
    /// The window members a view model uses, in the forms System.Windows.Window has, so a WPF window
    /// implements it as it stands.
    /// </summary>
    public interface IWindow
    {
        object DataContext { get; set; }

        event EventHandler Closed;

        bool Activate();

        void Close();

        void DragMove();

        void Hide();

        void Show();

        bool? ShowDialog();
    }
}
