/*
 * Draws a bar chart of booking counts per room type whenever the control's DataContext becomes a
 * RoomBookingChartViewModel. Any other context is ignored. Each redraw clears the plot first, then
 * adds bars, labels the axes and refreshes the control.
 */
using Avalonia.Controls;
using System.Linq;

namespace SmartLedgerAPP.Features.ChartFeatures;

public partial class RoomBookingChartView : UserControl
{
    public RoomBookingChartView()
    {
        InitializeComponent();

        // Re-draw the plot whenever the data context changes (e.g. view switching, dynamic DataContext changes)
        this.DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object? sender, System.EventArgs e)
    {
        if (DataContext is RoomBookingChartViewModel vm)
        {
            RenderChart(vm);
        }
    }

    private void RenderChart(RoomBookingChartViewModel vm)
    {
        // Clearing first stops bars from stacking up when the DataContext changes more than once.
        BookingChartPlot.Plot.Clear();

        BookingChartPlot.Plot.Add.Bars(vm.BookingCounts);

        // Tick positions 0..n-1 match the index positions the bars are drawn at. For example, four
        // room types give ticks 0, 1, 2 and 3, labelled Standard through Penthouse. RoomTypes and
        // BookingCounts are assumed to be the same length and in the same order.
        double[] positions = System.Linq.Enumerable.Range(0, vm.RoomTypes.Length).Select(i => (double)i).ToArray();
        BookingChartPlot.Plot.Axes.Bottom.SetTicks(positions, vm.RoomTypes);
        BookingChartPlot.Plot.Axes.Bottom.Label.Text = "Room Classifications";
        BookingChartPlot.Plot.Axes.Left.Label.Text = "Reservations Cast";
        BookingChartPlot.Plot.FigureBackground.Color = ScottPlot.Color.FromHex("#F5F7FA");
        BookingChartPlot.Plot.DataBackground.Color = ScottPlot.Colors.White;
        
        // Plot changes only appear on screen after this repaint.
        BookingChartPlot.Refresh();
    }
}
