/*
 * Dialog window that closes itself when an AddEmployeeRecordViewModel set as its DataContext
 * raises RequestClose, passing that event's result back.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public partial class AddEmployeeRecordDialog : Window
{
    public AddEmployeeRecordDialog()
    {
        InitializeComponent();

        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(
        object? sender,
        EventArgs e)
    {
        if (DataContext is AddEmployeeRecordViewModel viewModel)
        {
            viewModel.RequestClose += result =>
            {
                // Close(result) hands the value to the caller awaiting ShowDialog for this window.
                Close(result);
            };
        }
    }
}
