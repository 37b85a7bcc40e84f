/*
 * Builds the signed-in shell: a sidebar of pages, each made on demand by a factory, whose
 * selection sets the shown sub page and updates the shared header, while logout clears the stored
 * token and returns to login. SubTabItem holds a lazily built tab view model that is reused and
 * refreshed on later activations.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SmartLedgerAPP.Features.Auth;
using SmartLedgerAPP.Features.Dashboard;
using SmartLedgerAPP.Features.MasterSetupFeatures;
using SmartLedgerAPP.Layout;
using SmartLedgerAPP.Services;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace SmartLedgerAPP.Features.Shell
{
    public class SidebarItem
    {
        private readonly Func<ViewModelBase> _factory;
        public string Title { get; }
        public bool IsEnabled { get; }
        public SidebarItem(string title, Func<ViewModelBase> factory, bool isEnabled = true)
        { Title = title; _factory = factory; IsEnabled = isEnabled; }
        /// <summary>
        /// Calls the factory on every read, so each access yields a new view model instance rather
        /// than a cached one.
        /// </summary>
        public ViewModelBase Content => _factory();
    }
    public partial class LoggedInShellViewModel : ViewModelBase
    {
        private readonly INavigationService _navigation;

        [ObservableProperty] private ViewModelBase _currentSubPage;
        [ObservableProperty] private SidebarItem? _selectedSidebarItem;

        public ObservableCollection<SidebarItem> SidebarItems { get; }
        public HeaderViewModel Header { get; }

        public LoggedInShellViewModel(INavigationService navigation)
        {
            _navigation = navigation;
            Header = new HeaderViewModel(navigation);

            SidebarItems = new ObservableCollection<SidebarItem>
            {
                new SidebarItem("ပင်မစာမျက်နှာ (In Progress)", () => new DashboardViewModel(navigation), false),
                new SidebarItem("အခြေခံ အချက်အလက်များ", () => new MasterSetupViewModel()),
                new SidebarItem("ဝန်ထမ်းနှင့် လစာ စီမံခန့်ခွဲမှူ", () => new StaffPayrollFeatures.StaffPayrollViewModel())
            };

            // Assigning the selection runs OnSelectedSidebarItemChanged, so the second item's page
            // and header are already in place when construction ends.
            SelectedSidebarItem = SidebarItems[1];
        }

        partial void OnSelectedSidebarItemChanged(SidebarItem? value)
        {
            if (value == null) return;

            CurrentSubPage = value.Content;

            // True only when the title equals this string exactly; any extra text in a title makes
            // it false.
            bool isHome = value.Title == "ပင်မစာမျက်နှာ";
            Header.UpdateForPage(value.Title, isHome);
        }

        [RelayCommand]
        private void Logout()
        {
            TokenStore.Token = null;
            _navigation.NavigateTo<LoginViewModel>();
        }
    }

    public class SubTabItem
    {
        private ViewModelBase? _instance;
        private readonly Func<ViewModelBase> _factory;
        public string Header { get; }
        public string? IconKey { get; }
        public SubTabItem(string header, Func<ViewModelBase> factory, string? iconKey = null)
        { Header = header; _factory = factory; IconKey = iconKey; }
        public ViewModelBase Content => _instance ??= _factory();
        public void Activate()
        {
            bool isNew = _instance == null;
            var vm = Content;
            // The first activation only creates the view model. Later activations start
            // RefreshAsync on refreshable ones without awaiting it, so its completion and errors
            // are not observed here.
            if (!isNew && vm is ViewModels.ITabRefreshable r) _ = r.RefreshAsync();
        }
    }
}
