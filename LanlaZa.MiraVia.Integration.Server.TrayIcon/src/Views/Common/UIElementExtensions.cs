/*
 * Refresh blocks on an empty dispatcher call at Render priority, so pending layout and rendering
 * run before it returns.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using System;
using System.Windows;
using System.Windows.Threading;

public static class UIElementExtensions
{
    public static void Refresh(this UIElement uiElement) => uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);

    private static readonly Action EmptyDelegate = delegate { };
}
