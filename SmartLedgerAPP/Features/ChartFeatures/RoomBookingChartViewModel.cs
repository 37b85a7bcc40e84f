/*
 * Supplies fixed booking counts and matching room-type labels that the chart view draws as bars,
 * paired by index.
 */
namespace SmartLedgerAPP.Features.ChartFeatures;

public class RoomBookingChartViewModel
{
    // Provide raw numerical data for the chart
    public double[] BookingCounts { get; }
    public string[] RoomTypes { get; }

    public RoomBookingChartViewModel()
    {
        BookingCounts = new double[] { 12, 19, 7, 4 };
        RoomTypes = new[] { "Standard", "Deluxe", "Suite", "Penthouse" };
    }
}
