using Avalonia.Controls;
using System;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;

/// <summary>
/// ရေသန့်ထုတ်ကုန် Master Setup အချက်အလက်များ ပြင်ဆင်ခြင်း ဝင်းဒိုးအား ပြသရန် အသုံးပြုသော UI တုံ့ပြန်မှု။
/// ရေကန်, ရေအိတ်, ရေနို့ဗူး, ရေဗူး, ရေခွက် ပြင်ဆင်ခြင်း ဝင်းဒိုးအား ပြောင်းလဲရန် ဤ code-behind တွင် မည်သည့် အပိုအလုပ်မျှ မလုပ်ဆောင်ရန် မလိုအပ်တော့ပါ။ အားလုံးသည် ViewModel (PurifiedWaterProductFormViewModel) ဖြင့် ပရိုဂရမ်မဲ့ စွာ (Programmatically) နှင့် Data Binding ခလုတ်ဖြင့်သာ လုပ်ဆောင်မည် ဖြစ်သည်။
/// </summary>
public partial class PurifiedWaterProductEditView : Window
{
    /// <summary>
    /// PurifiedWaterProductEditView Constructor။
    /// XAML UI ဖွဲ့စည်းပုံကို ရိုက်ယူပြီး အက်တာဖြင့် ပြယုဂ်ရန် ပေးဝင် (Initialize) ထားပါသည်။
    /// </summary>
    public PurifiedWaterProductEditView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// ViewModel Context သွင်းယူလိုက်သည့် အချိန်၌ (DataContext Changed) ViewModel ရှိ CloseAction မှ ဝင်းဒိုး ပိတ်သိမ်းရန်
    /// တောင်းဆိုလာပါက View Window ကို Close ပေးရန် Action ချိတ်ဆက်မှုကို ဤနေရာတွင် လုပ်ဆောင်ပေးထားပါသည်။
    /// </summary>
    /// <param name="e">Event Parameter။</param>
    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Only wired when CloseAction is still null, so a view model that already has a close
        // handler keeps it; DataContext can change more than once, and this check keeps it from
        // being re-assigned each time.
        if (DataContext is PurifiedWaterProductFormViewModel vm && vm.CloseAction == null)
        {
            // The view model asks this window to close through this delegate, so the view model
            // itself never holds a reference to the Window.
            vm.CloseAction = () => Close();
        }
    }
}
