using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public class StaffJobHistoryListView : UserControl
{
    public StaffJobHistoryListView()
    {
        InitializeComponent();

        AttachedToVisualTree += async (_, _) =>
        {
            if (DataContext is StaffJobHistoryListViewModel vm)
            {
                await vm.LoadDataAsync();
            }
        };
    }

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.0.0")]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
        }
    }
}
