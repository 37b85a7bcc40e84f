using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SmartLedgerAPP.Helpers;

/// <summary>
/// IsEnabled="True" on a TextBox lets only digits be typed into it.
/// </summary>
public static class DigitsOnlyHelper
{
    public static readonly AttachedProperty<bool> IsEnabledProperty =
        AvaloniaProperty.RegisterAttached<TextBox, bool>("IsEnabled", typeof(DigitsOnlyHelper));

    public static bool GetIsEnabled(TextBox element) => element.GetValue(IsEnabledProperty);

    public static void SetIsEnabled(TextBox element, bool value) => element.SetValue(IsEnabledProperty, value);

    static DigitsOnlyHelper()
    {
        IsEnabledProperty.Changed.AddClassHandler<TextBox>((textBox, e) =>
        {
            if (e.NewValue is true)
                textBox.AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
            else
                textBox.RemoveHandler(InputElement.TextInputEvent, OnTextInput);
        });
    }

    private static void OnTextInput(object? sender, TextInputEventArgs e)
    {
        if (e.Text != null && !e.Text.All(char.IsAsciiDigit))
            e.Handled = true;
    }
}
