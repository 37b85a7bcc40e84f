namespace SmartLedgerAPP.ViewModels;

/// <summary>
/// A tab that reloads its data when it is selected again.
/// </summary>
public interface ITabRefreshable
{
    Task RefreshAsync();
}
