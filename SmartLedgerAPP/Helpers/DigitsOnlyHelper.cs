/*
 * An attached property that filters typed text. Turning it on adds a tunnelling TextInput handler
 * to the control, and turning it off removes that handler. The handler marks any input containing
 * a non-digit as handled, which stops it from reaching the control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SmartLedgerAPP.Helpers;

/// <summary>
/// IsEnabled="True" on a TextBox or NumericUpDown lets only digits be typed into it.
/// </summary>
public static class DigitsOnlyHelper
{
    /// <summary>
    /// Registered on Control, so it can be set on any control, not only on text boxes.
    /// </summary>
    public static readonly AttachedProperty<bool> IsEnabledProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>("IsEnabled", typeof(DigitsOnlyHelper));

    public static bool GetIsEnabled(Control element) => element.GetValue(IsEnabledProperty);

    public static void SetIsEnabled(Control element, bool value) => element.SetValue(IsEnabledProperty, value);

    static DigitsOnlyHelper()
    {
        // Avalonia raises Changed only when the value really changes, so setting true twice does
        // not add the handler twice.
        IsEnabledProperty.Changed.AddClassHandler<Control>((control, e) =>
        {
            // Tunnelling runs the handler before the control's own text handling, which lets it
            // stop the input first.
            if (e.NewValue is true)
                control.AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
            else
                control.RemoveHandler(InputElement.TextInputEvent, OnTextInput);
        });
    }

    private static void OnTextInput(object? sender, TextInputEventArgs e)
    {
        // The whole chunk is rejected if any character in it is not an ASCII digit, so an input of
        // "12a" adds nothing. A null Text passes through.
        if (e.Text != null && !e.Text.All(char.IsAsciiDigit))
            e.Handled = true;
    }
}
