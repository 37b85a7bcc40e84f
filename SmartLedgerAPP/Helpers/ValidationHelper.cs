using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace SmartLedgerAPP.Helpers
{
    public static class ValidationHelper
    {
        public static readonly AttachedProperty<bool> IsDirtyProperty =
            AvaloniaProperty.RegisterAttached<Control, bool>("IsDirty", typeof(ValidationHelper));

        public static bool GetIsDirty(Control element) => element.GetValue(IsDirtyProperty);
    
        public static void SetIsDirty(Control element, bool value) => element.SetValue(IsDirtyProperty, value);
        /// <summary>
        /// Class handlers cover every control without per-control wiring.
        /// </summary>
        static ValidationHelper()
        {
            // Focus loss marks selection and numeric inputs dirty as well as text boxes.
            InputElement.LostFocusEvent.AddClassHandler<Control>((control, _) =>
            {
                if (control is TextBox or ComboBox or NumericUpDown)
                    SetIsDirty(control, true);
            });
            // Typing marks a text box dirty before it loses focus, so errors can show while the
            // user is still typing; the text box handles its own text input, so handled events
            // count too.
            InputElement.TextInputEvent.AddClassHandler<Control>((control, _) =>
            {
                if (control is TextBox)
                    SetIsDirty(control, true);
            }, handledEventsToo: true);
        }
    }
}
