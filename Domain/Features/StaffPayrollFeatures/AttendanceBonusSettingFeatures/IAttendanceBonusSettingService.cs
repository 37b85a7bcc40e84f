/*
 * Contract for attendance bonus rules: list with status, lookup and delete by id, and create and
 * update that keep one live rule per effective month.
 */
using Shared;

namespace Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

public interface IAttendanceBonusSettingService
{
    Task<Result<List<AttendanceBonusSettingResponseModel>>> GetAllAsync();
    Task<Result<AttendanceBonusSettingResponseModel>> GetByIdAsync(int id);
    Task<Result<AttendanceBonusSettingResponseModel>> CreateAsync(AttendanceBonusSettingRequestModel request);
    Task<Result<AttendanceBonusSettingResponseModel>> UpdateAsync(AttendanceBonusSettingRequestModel request);
    Task<Result<AttendanceBonusSettingResponseModel>> DeleteAsync(int id);
}
