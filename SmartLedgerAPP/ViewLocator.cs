using Avalonia.Controls;
using Avalonia.Controls.Templates;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP;

/// <summary>
/// Shows a view model through the view whose full name has "View" where the view model's has
/// "ViewModel".
/// </summary>
public class ViewLocator : IDataTemplate
{
    public Control? Build(object? data)
    {
        var name = data!.GetType().FullName!.Replace("ViewModel", "View");
        var type = Type.GetType(name);
        return type != null ? (Control)Activator.CreateInstance(type)! : new TextBlock { Text = "Not Found: " + name };
    }

    public bool Match(object? data) => data is ViewModelBase;
}
