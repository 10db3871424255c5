/*
 * Window-style contract that view models expose so callers can show, hide, activate, drag and
 * close them.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common
{
    public interface IViewModel
    {
        bool IsOpen { get; }

        bool Activate();

        void Close();

        void DragMove();

        void Hide();

        void Show();

        bool? ShowDialog();
    }
}
