namespace Shared.Base;

public interface IBaseService
{
    DateTime CurrentMyanmarDateTime { get; }
}

public class BaseService : IBaseService
{
    /// <summary>
    /// Myanmar time is UTC+6:30.
    /// </summary>
    public DateTime CurrentMyanmarDateTime => DateTime.UtcNow.AddHours(6.5);
}
