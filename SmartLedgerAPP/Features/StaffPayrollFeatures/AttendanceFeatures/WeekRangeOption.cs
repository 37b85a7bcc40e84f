using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;
using SmartLedgerAPP.ViewModels;
using System;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures
{
    // ── Week range option — Label shows en-dash format for XAML binding ──
    public class WeekRangeOption
    {
        public DateOnly WeekStart { get; init; }
        public DateOnly WeekEnd { get; init; }
        /// <summary>e.g. "24 Mar – 30 Mar" — en-dash separator.</summary>
        public string Label => $"{WeekStart:dd MMM} – {WeekEnd:dd MMM}";
    }
}
