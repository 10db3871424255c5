// Stand-in for the Xceed WPF toolkit's ColorPicker, which no package registry here serves. It is
// only what PrinterConfigurationsWindow.xaml and its code use: the control, its SelectedColor
// property and the toolkit's xmlns mapping. It is a text box that shows SelectedColor as
// #AARRGGBB and takes typed text that ColorConverter can read as the new colour; other text
// leaves the colour as it was.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit;

public class ColorPicker : TextBox
{
    public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
        nameof(SelectedColor), typeof(Color), typeof(ColorPicker),
        new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

    private bool _typing;

    public ColorPicker() => Text = SelectedColor.ToString();

    public Color SelectedColor
    {
        get => (Color)GetValue(SelectedColorProperty);
        set => SetValue(SelectedColorProperty, value);
    }

    private static void OnSelectedColorChanged(DependencyObject picker, DependencyPropertyChangedEventArgs e)
    {
        // Text being typed stays as typed; a colour set from outside is shown.
        if (!((ColorPicker)picker)._typing)
        {
            ((ColorPicker)picker).Text = e.NewValue.ToString();
        }
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        try
        {
            _typing = true;
            SelectedColor = (Color)ColorConverter.ConvertFromString(Text);
        }
        catch (Exception)
        {
            // Not a colour (yet): the colour stays as it was.
        }
        finally
        {
            _typing = false;
        }
    }
}
