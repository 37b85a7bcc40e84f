/*
 * A reusable list panel whose C# side only declares bindable styled properties for a header, a
 * search box, toolbar buttons, commands, pagination and a content slot, then loads its XAML layout
 * in the constructor. Values arrive from a parent view's bindings, styles or setters and live in
 * Avalonia's property store. Each CLR wrapper below just calls GetValue or SetValue on that same
 * store, so setting the wrapper or the registered property has the same effect. Only SearchText
 * and PageSize default to two-way binding; the others default to one-way. No property here has
 * coercion, validation or change handlers, so consistency between values is left to whoever binds
 * them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Styling;

namespace SmartLedgerAPP.Features.Reusable.DataList;

public partial class DataListView : UserControl
{
    // ==========================
    // Header / Toolbar Properties
    // ==========================
    public static readonly StyledProperty<string> HeaderTitleProperty =
        AvaloniaProperty.Register<DataListView, string>(
            nameof(HeaderTitle),
            defaultValue: "Data Overview");

    /// <summary>
    /// The caption is only text. It is independent of ShowCreateButton and AddNewCommand, so
    /// changing it neither shows the button nor rewires what it does.
    /// </summary>
    public static readonly StyledProperty<string> AddButtonTextProperty =
        AvaloniaProperty.Register<DataListView, string>(
            nameof(AddButtonText),
            defaultValue: "CREATE NEW");

    /// <summary>
    /// Defaults to false. Nothing in this class sets it, so the bound owner must raise and clear it
    /// around its own loading work.
    /// </summary>
    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<DataListView, bool>(
            nameof(IsLoading));

    /// <summary>
    /// Typed as object with no default, so it starts null and accepts either a ready control or
    /// plain data for the layout to present.
    /// </summary>
    public static readonly StyledProperty<object> ListContentProperty =
        AvaloniaProperty.Register<DataListView, object>(
            nameof(ListContent));

    // ==========================
    // Search Properties
    // ==========================
    public static readonly StyledProperty<string> SearchTextProperty =
        AvaloniaProperty.Register<DataListView, string>(
            nameof(SearchText),
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// The placeholder text is separate from SearchText, so it never becomes the search value
    /// itself.
    /// </summary>
    public static readonly StyledProperty<string> SearchPlaceholderProperty =
        AvaloniaProperty.Register<DataListView, string>(
            nameof(SearchPlaceholder),
            defaultValue: "Search...");

    // ==========================
    // Button Visibility Properties
    // ==========================
    public static readonly StyledProperty<bool> ShowCreateButtonProperty =
        AvaloniaProperty.Register<DataListView, bool>(
            nameof(ShowCreateButton),
            defaultValue: true);

    /// <summary>
    /// Unlike the create button, which defaults to visible, this one and both export buttons start
    /// hidden and must be switched on per use.
    /// </summary>
    public static readonly StyledProperty<bool> ShowFilterButtonProperty =
        AvaloniaProperty.Register<DataListView, bool>(
            nameof(ShowFilterButton),
            defaultValue: false);

    /// <summary>
    /// Visibility and command are separate properties: showing the button does not supply
    /// ExcelExportCommand, and setting the command does not show the button.
    /// </summary>
    public static readonly StyledProperty<bool> ShowExcelExportButtonProperty =
        AvaloniaProperty.Register<DataListView, bool>(
            nameof(ShowExcelExportButton),
            defaultValue: false);

    public static readonly StyledProperty<bool> ShowPdfExportButtonProperty =
        AvaloniaProperty.Register<DataListView, bool>(
            nameof(ShowPdfExportButton),
            defaultValue: false);

    // ==========================
    // Command Properties
    // ==========================
    public static readonly StyledProperty<System.Windows.Input.ICommand> AddNewCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(AddNewCommand));

    /// <summary>
    /// Registered with no default, so each command property starts null until bound.
    /// </summary>
    public static readonly StyledProperty<System.Windows.Input.ICommand> ExcelExportCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(ExcelExportCommand));

    public static readonly StyledProperty<System.Windows.Input.ICommand> PdfExportCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(PdfExportCommand));

    /// <summary>
    /// Not linked to SearchText in this class. Editing the text does not invoke the command unless
    /// the layout or the owner wires them together.
    /// </summary>
    public static readonly StyledProperty<System.Windows.Input.ICommand> SearchCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(SearchCommand));

    // ==========================
    // Pagination Properties
    // ==========================
    public static readonly StyledProperty<int> CurrentPageProperty =
        AvaloniaProperty.Register<DataListView, int>(
            nameof(CurrentPage),
            defaultValue: 1);

    /// <summary>
    /// Defaults to 1, matching CurrentPage's default of 1, so an unbound control reads as page 1 of
    /// 1.
    /// </summary>
    public static readonly StyledProperty<int> TotalPagesProperty =
        AvaloniaProperty.Register<DataListView, int>(
            nameof(TotalPages),
            defaultValue: 1);

    /// <summary>
    /// Not derived from TotalPages or PageSize here. For example, TotalItems 45 with PageSize 10
    /// does not set TotalPages to 5; the owner has to supply both values.
    /// </summary>
    public static readonly StyledProperty<int> TotalItemsProperty =
        AvaloniaProperty.Register<DataListView, int>(
            nameof(TotalItems),
            defaultValue: 0);

    /// <summary>
    /// This class never changes CurrentPage itself. Moving between pages depends on these commands'
    /// owner updating CurrentPage and the bound data.
    /// </summary>
    public static readonly StyledProperty<System.Windows.Input.ICommand> PreviousPageCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(PreviousPageCommand));

    public static readonly StyledProperty<System.Windows.Input.ICommand> NextPageCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(NextPageCommand));

    /// <summary>
    /// Kept separate from PageSize. PageSize already writes back through its two-way binding, so
    /// this command is an extra hook, not the only path by which a new size reaches the source.
    /// </summary>
    public static readonly StyledProperty<System.Windows.Input.ICommand> ChangePageSizeCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(ChangePageSizeCommand));
    
    /// <summary>
    /// Defaults to 10 and binds two-way, so a size picked in the control flows back to the bound
    /// source.
    /// </summary>
    public static readonly StyledProperty<int> PageSizeProperty =
        AvaloniaProperty.Register<DataListView, int>(
            nameof(PageSize),
            defaultValue: 10,
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// No default, so it is null until set. Nothing here checks that PageSize is one of these
    /// options; for example, PageSize 10 with options 25 and 50 is stored as is.
    /// </summary>
    public static readonly StyledProperty<System.Collections.IEnumerable> PageSizeOptionsProperty =
        AvaloniaProperty.Register<DataListView, System.Collections.IEnumerable>(
            nameof(PageSizeOptions));
    
    /// <summary>
    /// Starts null like the other commands. Which row data reaches it as the parameter depends on
    /// the layout's binding.
    /// </summary>
    public static readonly StyledProperty<System.Windows.Input.ICommand> RowClickCommandProperty =
        AvaloniaProperty.Register<DataListView, System.Windows.Input.ICommand>(
            nameof(RowClickCommand));
    
    /// <summary>
    /// Declared nullable and registered with no default, so it starts null. It is stored untouched
    /// for the layout to use.
    /// </summary>
    public static readonly StyledProperty<object?> GridContextProperty =
        AvaloniaProperty.Register<DataListView, object?>(
            nameof(GridContext));

    public int PageSize
    {
        get => GetValue(PageSizeProperty);
        set => SetValue(PageSizeProperty, value);
    }

    public System.Collections.IEnumerable PageSizeOptions
    {
        get => GetValue(PageSizeOptionsProperty);
        set => SetValue(PageSizeOptionsProperty, value);
    }
    
    public object? GridContext
    {
        get => GetValue(GridContextProperty);
        set => SetValue(GridContextProperty, value);
    }
     
    public System.Windows.Input.ICommand RowClickCommand
    {
        get => GetValue(RowClickCommandProperty);
        set => SetValue(RowClickCommandProperty, value);
    }
    public string HeaderTitle
    {
        get => GetValue(HeaderTitleProperty);
        set => SetValue(HeaderTitleProperty, value);
    }

    public string AddButtonText
    {
        get => GetValue(AddButtonTextProperty);
        set => SetValue(AddButtonTextProperty, value);
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public object ListContent
    {
        get => GetValue(ListContentProperty);
        set => SetValue(ListContentProperty, value);
    }

    /// <summary>
    /// Registered without a default, so it starts null, not empty, and consumers comparing it to an
    /// empty string must allow for null.
    /// </summary>
    public string SearchText
    {
        get => GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    public string SearchPlaceholder
    {
        get => GetValue(SearchPlaceholderProperty);
        set => SetValue(SearchPlaceholderProperty, value);
    }

    public bool ShowCreateButton
    {
        get => GetValue(ShowCreateButtonProperty);
        set => SetValue(ShowCreateButtonProperty, value);
    }

    public bool ShowFilterButton
    {
        get => GetValue(ShowFilterButtonProperty);
        set => SetValue(ShowFilterButtonProperty, value);
    }

    public bool ShowExcelExportButton
    {
        get => GetValue(ShowExcelExportButtonProperty);
        set => SetValue(ShowExcelExportButtonProperty, value);
    }

    public bool ShowPdfExportButton
    {
        get => GetValue(ShowPdfExportButtonProperty);
        set => SetValue(ShowPdfExportButtonProperty, value);
    }

    public System.Windows.Input.ICommand AddNewCommand
    {
        get => GetValue(AddNewCommandProperty);
        set => SetValue(AddNewCommandProperty, value);
    }

    public System.Windows.Input.ICommand ExcelExportCommand
    {
        get => GetValue(ExcelExportCommandProperty);
        set => SetValue(ExcelExportCommandProperty, value);
    }

    public System.Windows.Input.ICommand PdfExportCommand
    {
        get => GetValue(PdfExportCommandProperty);
        set => SetValue(PdfExportCommandProperty, value);
    }

    public System.Windows.Input.ICommand SearchCommand
    {
        get => GetValue(SearchCommandProperty);
        set => SetValue(SearchCommandProperty, value);
    }

    /// <summary>
    /// The page number counts from 1. It is not clamped, so setting 5 while TotalPages is 3, or
    /// setting 0, is stored unchanged.
    /// </summary>
    public int CurrentPage
    {
        get => GetValue(CurrentPageProperty);
        set => SetValue(CurrentPageProperty, value);
    }

    public int TotalPages
    {
        get => GetValue(TotalPagesProperty);
        set => SetValue(TotalPagesProperty, value);
    }

    public int TotalItems
    {
        get => GetValue(TotalItemsProperty);
        set => SetValue(TotalItemsProperty, value);
    }

    public System.Windows.Input.ICommand PreviousPageCommand
    {
        get => GetValue(PreviousPageCommandProperty);
        set => SetValue(PreviousPageCommandProperty, value);
    }

    public System.Windows.Input.ICommand NextPageCommand
    {
        get => GetValue(NextPageCommandProperty);
        set => SetValue(NextPageCommandProperty, value);
    }

    public System.Windows.Input.ICommand ChangePageSizeCommand
    {
        get => GetValue(ChangePageSizeCommandProperty);
        set => SetValue(ChangePageSizeCommandProperty, value);
    }

    /// <summary>
    /// A double that defaults to 0.58. It has no range check or coercion, so values above 1 or
    /// below 0 are stored unchanged.
    /// </summary>
    public static readonly StyledProperty<double> HeightRatioProperty =
        AvaloniaProperty.Register<DataListView, double>(
            nameof(HeightRatio),
            defaultValue: 0.58);

    public double HeightRatio
    {
        get => GetValue(HeightRatioProperty);
        set => SetValue(HeightRatioProperty, value);
    }

    /// <summary>
    /// InitializeComponent loads the paired XAML. Property values set by a parent usually arrive
    /// after construction, so the layout first sees the registered defaults.
    /// </summary>
    public DataListView()
    {
        InitializeComponent();
    }
}
