using System.Windows.Forms;

using LanlaZa.MiraVia.Integration.Server.Core;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Core
{
    /// <summary>
    /// Holds no state. The null check on notifyIcon happens in the NotifyTooltip constructor.
    /// </summary>
    internal class TooltipFactory
    {
        /// <summary>
        /// Constructs a new <see cref="INotifyTooltip"/> object from the specified <paramref name="notifyIcon"/>.
        /// </summary>
        /// <param name="notifyIcon"><see cref="NotifyIcon"/> object that will display tooltip messages.</param>
        /// <returns>New <see cref="INotifyTooltip"/> object.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="notifyIcon"/> is <see langword="null"/>.
        /// </exception>
        public INotifyTooltip CreateTooltip(NotifyIcon notifyIcon)
        {
            return new NotifyTooltip(notifyIcon);
        }
    }
}
