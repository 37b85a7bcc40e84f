/*
 * Shows a string cut to a length limit with a trailing ellipsis: Text and MaxLength are the
 * inputs, and DisplayText is recomputed from them once at construction and whenever either
 * changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
namespace SmartLedgerAPP.Features.Reusable;
public partial class TextEllipsis : UserControl
{
    public static readonly StyledProperty<string> TextProperty =
        AvaloniaProperty.Register<TextEllipsis, string>(nameof(Text), defaultValue: null);

    public static readonly StyledProperty<int> MaxLengthProperty =
        AvaloniaProperty.Register<TextEllipsis, int>(nameof(MaxLength), defaultValue: 15);

    public static readonly StyledProperty<string> DisplayTextProperty =
        AvaloniaProperty.Register<TextEllipsis, string>(nameof(DisplayText), defaultValue: null);

    public string Text
    {
        get => GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public int MaxLength
    {
        get => GetValue(MaxLengthProperty);
        set => SetValue(MaxLengthProperty, value);
    }

    public string DisplayText
    {
        get => GetValue(DisplayTextProperty);
        private set => SetValue(DisplayTextProperty, value);
    }

    public TextEllipsis()
    {
        InitializeComponent();
        // Runs once at construction so DisplayText is an empty string rather than null before any
        // Text is set.
        UpdateDisplayText();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TextProperty ||
            change.Property == MaxLengthProperty)
        {
            UpdateDisplayText();
        }
    }

    private void UpdateDisplayText()
    {
        var text = Text ?? string.Empty;
        // A MaxLength of zero or less falls back to 25. For example, a 21-character Text with
        // MaxLength 15 gives its first 15 characters plus "…", 16 characters in all.
        var max = MaxLength > 0 ? MaxLength : 25;
        DisplayText = text.Length > max
            ? text.Substring(0, max) + "…"
            : text;
    }
}
