using System.Windows.Forms;

using LanlaZa.MiraVia.Integration.Server.Core;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Core
{
    /// <summary>
    /// Wraps a tray NotifyIcon so that callers only see INotifyTooltip.
    /// </summary>
    internal class NotifyTooltip : INotifyTooltip
    {
        private readonly NotifyIcon _notifyIcon;

        /// <summary>
        /// Constructs new instance of <see cref="NotifyTooltip"/>.
        /// </summary>
        /// <param name="notifyIcon"><see cref="NotifyIcon"/> object that will display tooltip messages.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="notifyIcon"/> is <see langword="null"/>.
        /// </exception>
        public NotifyTooltip(NotifyIcon notifyIcon)
        {
            _notifyIcon = notifyIcon ?? throw new ArgumentNullException(nameof(notifyIcon));
        }

        /// <summary>
        /// Shows the tooltip message for a fixed time period.
        /// </summary>
        /// <param name="title">Title of the tooltip message.</param>
        /// <param name="text">Message of the tooltip message.</param>
        /// <param name="icon">Type of icon the tooltip message will display.</param>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="title"/> or <paramref name="text"/> is <see langword="null"/>, empty or white space.
        /// </exception>
        public void Show(string title, string text, TooltipIcon icon)
        {
            // Both strings are checked before anything is shown, so blank balloons are rejected
            // with ArgumentException.
            ArgumentException.ThrowIfNullOrWhiteSpace(title);
            ArgumentException.ThrowIfNullOrWhiteSpace(text);

            _notifyIcon.ShowBalloonTip(Constants.BALLOON_TIP_TIMEOUT, title, text, (ToolTipIcon)icon);
        }
    }
}
