#pragma warning disable 0105
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Data.Core;
using Avalonia.Media;
using Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
#pragma warning restore 0105

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ExchangeRateFeatures;

public partial class ExchangeRateListView : UserControl
{
    public ExchangeRateListView()
    {
        // Builds the controls declared in the markup, so named child controls are only usable
        // after this call.
        InitializeComponent();
    }
}
