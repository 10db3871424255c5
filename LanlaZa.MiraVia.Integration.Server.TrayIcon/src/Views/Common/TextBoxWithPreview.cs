/*
 * Text box whose default style is looked up by this type's key instead of the TextBox style.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;

using System.Windows;
using System.Windows.Controls;

public class TextBoxWithPreview : TextBox
{
    static TextBoxWithPreview()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxWithPreview), new FrameworkPropertyMetadata(typeof(TextBoxWithPreview)));
    }

    public TextBoxWithPreview()
    {
    }
}
