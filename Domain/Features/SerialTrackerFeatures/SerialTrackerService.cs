using Database.AppDbContextModels;
using Microsoft.EntityFrameworkCore;

namespace Domain.Features.SerialTrackerFeatures;

public interface ISerialTrackerService
{
    Task<string> GenerateSerialCodeAsync(string prefix, bool isIncrease);
}

/// <summary>
/// Codes are the prefix and a number padded to three digits (WP001). With isIncrease the number is
/// taken and saved; without it the next code is only shown.
/// </summary>
public class SerialTrackerService : ISerialTrackerService
{
    private readonly AppDbContext _context;

    public SerialTrackerService(AppDbContext context)
    {
        _context = context;
    }

    public async Task<string> GenerateSerialCodeAsync(string prefix, bool isIncrease)
    {
        if (string.IsNullOrWhiteSpace(prefix))
            return string.Empty;

        prefix = prefix.Trim().ToUpper();
        var tracker = await _context.SerialTrackers.FirstOrDefaultAsync(x => x.Prefix == prefix);
        var nextNumber = (tracker?.LastNumber ?? 0) + 1;

        if (isIncrease)
        {
            if (tracker == null)
            {
                tracker = new SerialTracker { Prefix = prefix };
                await _context.SerialTrackers.AddAsync(tracker);
            }
            tracker.LastNumber = nextNumber;
            await _context.SaveChangesAsync();
        }

        return $"{prefix}{nextNumber:D3}";
    }
}
