using SmartLedgerAPP.Helpers;

namespace SmartLedgerAPP.ViewModels;

/// <summary>
/// Base of every page, tab and form view model: observable, validating through
/// ValidatableViewModel, and told by the navigation service when it becomes the current page.
/// </summary>
public abstract class ViewModelBase : ValidatableViewModel
{
    public virtual void OnNavigatedTo()
    {
    }
}
