/*
 * Builds the Master Setup screen's list of sub-tabs and tracks which one is selected. The
 * constructor fills SubTabs and then selects the first entry. The generated SelectedSubTab setter
 * calls OnSelectedSubTabChanged, which calls Activate on the new tab, so activation happens during
 * construction and on every later change of selection.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using SmartLedgerAPP.Features.Shell;
using SmartLedgerAPP.ViewModels;
using SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.ProductUnitFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.ExchangeRateFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;
using SmartLedgerAPP.Features.TownshipListFeatures;

namespace SmartLedgerAPP.Features.MasterSetupFeatures;

/// <summary>
/// ViewModel for the Master Setup screen. Contains a list of sub-tabs.
/// </summary>
public partial class MasterSetupViewModel : ViewModelBase
{
    public ObservableCollection<SubTabItem> SubTabs { get; }

    /// <summary>
    /// The toolkit generates the SelectedSubTab property from this field. Its setter raises change
    /// notification and calls OnSelectedSubTabChanged only when the new value differs, so
    /// reselecting the current tab does not activate it again.
    /// </summary>
    [ObservableProperty]
    private SubTabItem? _selectedSubTab;

    public MasterSetupViewModel()
    {
        // Each entry pairs a display label with a lambda that creates its list view model and a
        // string key naming an icon.
        SubTabs = new ObservableCollection<SubTabItem>
        {
            new SubTabItem("ကုန်ပစ္စည်းအမျိုးအစားများ", () => new CategoryListViewModel(), "IconCategory"),
            new SubTabItem("ကုန်ကြမ်း စာရင်း", () => new RawMaterialListViewModel(), "IconRawMaterial"),
            new SubTabItem("ကျေးရွာစာရင်း", () => new TownshipListListViewModel(),"IconTownship"),
            new SubTabItem("ရေသန့်ထုတ်ကုန်စာရင်း", () => new PurifiedWaterProductListViewModel(), "IconWaterProduct"),
            new SubTabItem("ကုန်ပစ္စည်းယူနစ်များ", () => new ProductUnitListViewModel(), "IconProductUnit"),
            new SubTabItem("ဈေးနှုန်းသတ်မှတ်ချက်", () => new PricingTermListViewModel(), "IconPricing"),
            new SubTabItem("ငွေလဲနှုန်းသတ်မှတ်ချက်", () => new ExchangeRateListViewModel(), "IconExchangeRate"),
            new SubTabItem("ရာထူး သတ်မှတ်ချက်", () => new PositionMasterViewModel(), "IconPosition")
            
        };
        // Assigning through the property rather than the field makes the change hook run, so the
        // first tab is activated as soon as this view model is created.
        SelectedSubTab = SubTabs[0];
    }

    partial void OnSelectedSubTabChanged(SubTabItem? value)
    {
        // Setting SelectedSubTab to null skips activation here.
        value?.Activate();
    }
}
