/*
 * Keeps the dated job-history records that give each staff member a position and base salary over
 * time, and reads them back. InForce is the single rule for which record applies on a date. It is
 * public and static so StaffService can fold it into its own queries, and GetStaffSummariesAsync
 * uses it here. GetQuery feeds the list, page and id reads with records joined to live staff.
 * Writing a record never closes another one; the latest start date simply wins.
 */
using Database.AppDbContextModels;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

/// <summary>
/// Deletes are soft: DelFg marks a record as gone, and every read but paging with IncludeDeleted
/// leaves those rows out.
/// </summary>
public class StaffJobHistoryService : IStaffJobHistoryService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public StaffJobHistoryService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    /// <summary>
    /// The live records in force on a date, the one that counts first: started on or before the
    /// date, not ended before it (no end date: open-ended), the latest start first (then the latest
    /// added). Take the first row per staff member, e.g.
    /// <c>InForce(db.StaffJobHistories, date).FirstOrDefaultAsync(h =&gt; h.StaffId == staffId)</c>.
    /// </summary>
    public static IQueryable<StaffJobHistory> InForce(IQueryable<StaffJobHistory> histories, DateOnly date) =>
        histories
            .Where(h => !h.DelFg && h.EffectiveStartDate <= date && (h.EffectiveEndDate == null || h.EffectiveEndDate >= date))
            .OrderByDescending(h => h.EffectiveStartDate)
            .ThenByDescending(h => h.Id);

    public async Task<Result<List<StaffJobHistoryResponseModel>>> GetAllAsync()
    {
        // Lists every live record of live staff, newest start first, with no paging.
        var data = await GetQuery().ToListAsync();
        return Result<List<StaffJobHistoryResponseModel>>.Success(data, "Success");
    }

    /// <summary>
    /// Newest record first unless the page asks for another order; the history window takes row 0
    /// as the latest.
    /// </summary>
    public async Task<Result<PagingResponse<StaffJobHistoryResponseModel>>> GetPagination(StaffJobHistoryListRequestModel request)
    {
        var query = GetQuery(request.IncludeDeleted);
        // A StaffId of 0 or less leaves records of all staff in the page.
        if (request.StaffId > 0)
            query = query.Where(x => x.StaffId == request.StaffId);

        return query
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting)
            .ToPageResponse(request.PageSetting);
    }

    public async Task<Result<StaffJobHistoryResponseModel>> GetByIdAsync(int id)
    {
        // Because this goes through GetQuery, a soft-deleted record, or one whose staff member is
        // deleted, comes back as not found.
        var data = await GetQuery().FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
            return Result<StaffJobHistoryResponseModel>.NotFoundError("{0} is not found.".Format("Staff Job History"));

        return Result<StaffJobHistoryResponseModel>.Success(data, "Success");
    }

    public async Task<Result<StaffJobHistoryResponseModel>> CreateAsync(StaffJobHistoryRequestModel request)
    {
        var item = request.Adapt<StaffJobHistory>();
        // Id is reset so the database assigns the key even when the client sent one. Older records
        // of the staff member are not ended. InForce prefers this record once its start date is
        // reached, unless another record starts later.
        item.Id = 0;
        item.CreatedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = false;

        await _context.StaffJobHistories.AddAsync(item);
        await _context.SaveChangesAsync();

        return Result<StaffJobHistoryResponseModel>.Success("{0} is created successfully.".Format("Staff Job History"));
    }

    public async Task<Result<StaffJobHistoryResponseModel>> UpdateAsync(StaffJobHistoryRequestModel request)
    {
        var item = await _context.StaffJobHistories.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<StaffJobHistoryResponseModel>.NotFoundError("{0} is not found.".Format("Staff Job History"));

        // Adapt copies the request's matching fields onto the tracked row, and a changed start or
        // end date can change which record InForce picks.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.StaffJobHistories.Update(item);
        await _context.SaveChangesAsync();

        return Result<StaffJobHistoryResponseModel>.Success("{0} is updated successfully.".Format("Staff Job History"));
    }

    public async Task<Result<StaffJobHistoryResponseModel>> DeleteAsync(int id)
    {
        var item = await _context.StaffJobHistories.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<StaffJobHistoryResponseModel>.NotFoundError("{0} is not found.".Format("Staff Job History"));

        // Once DelFg is set, InForce skips this record, so an earlier open record of the same
        // staff member can become the one in force again.
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.StaffJobHistories.Update(item);
        await _context.SaveChangesAsync();

        return Result<StaffJobHistoryResponseModel>.Success("{0} is deleted successfully.".Format("Staff Job History"));
    }

    /// <summary>
    /// One row per live staff member with the record in force today (Myanmar time), searched by
    /// SearchKeyword; position falls back to the staff member's own when no record is in force.
    /// </summary>
    public async Task<Result<List<StaffJobHistoryStaffSummaryResponseModel>>> GetStaffSummariesAsync(StaffJobHistoryStaffSummaryListRequestModel request)
    {
        // Suppose two open records have both started by today: both match, and the one that
        // started later is taken. A record whose end date is today still counts, while one that
        // ended yesterday does not. The three subqueries below share InForce's order, so position,
        // salary and start date all come from the same record.
        var inForce = InForce(_context.StaffJobHistories, DateOnly.FromDateTime(_baseService.CurrentMyanmarDateTime));
        // BaseSalary and EffectiveStartDate are cast to nullable types, so with no record in force
        // both are null while Position falls back to the staff row. Search runs after the
        // projection, so the keyword is matched against the Position that is shown.
        var data = await _context.Staffs
            .Where(s => !s.DelFg)
            .Select(s => new StaffJobHistoryStaffSummaryResponseModel
            {
                StaffId = s.Id,
                StaffCode = s.StaffCode,
                StaffName = s.Name,
                Position = inForce.Where(h => h.StaffId == s.Id).Select(h => h.Position).FirstOrDefault() ?? s.Position,
                Gender = s.Gender,
                Dob = s.Dob,
                Nrc = s.Nrc,
                BaseSalary = inForce.Where(h => h.StaffId == s.Id).Select(h => (decimal?)h.BaseSalary).FirstOrDefault(),
                EffectiveStartDate = inForce.Where(h => h.StaffId == s.Id).Select(h => (DateOnly?)h.EffectiveStartDate).FirstOrDefault()
            })
            .Search(new PageSettingModel { SearchValue = request.SearchKeyword }, new List<string>
            {
                nameof(StaffJobHistoryStaffSummaryResponseModel.StaffCode),
                nameof(StaffJobHistoryStaffSummaryResponseModel.StaffName),
                nameof(StaffJobHistoryStaffSummaryResponseModel.Position),
                nameof(StaffJobHistoryStaffSummaryResponseModel.Nrc)
            })
            .OrderBy(x => x.StaffCode)
            .ToListAsync();

        return Result<List<StaffJobHistoryStaffSummaryResponseModel>>.Success(data, "Success");
    }

    /// <summary>
    /// nameof keeps these names in step with StaffJobHistoryResponseModel, and page search looks
    /// only at these columns.
    /// </summary>
    private List<string> GetSearchableColumns() => new()
    {
        nameof(StaffJobHistoryResponseModel.StaffCode),
        nameof(StaffJobHistoryResponseModel.StaffName),
        nameof(StaffJobHistoryResponseModel.Position),
        nameof(StaffJobHistoryResponseModel.ChangeReason),
        nameof(StaffJobHistoryResponseModel.Remark)
    };

    /// <summary>
    /// Records of live staff members joined with the staff fields the lists show, newest first.
    /// </summary>
    private IQueryable<StaffJobHistoryResponseModel> GetQuery(bool includeDeleted = false)
    {
        var query = _context.StaffJobHistories.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        // The join to live staff drops records of deleted staff members even when includeDeleted
        // is true. That flag only brings back deleted records of live staff.
        return query
            .Join(_context.Staffs.Where(s => !s.DelFg), h => h.StaffId, s => s.Id, (h, s) => new StaffJobHistoryResponseModel
            {
                Id = h.Id,
                StaffId = h.StaffId,
                StaffCode = s.StaffCode,
                StaffName = s.Name,
                Position = h.Position,
                BaseSalary = h.BaseSalary,
                EffectiveStartDate = h.EffectiveStartDate,
                EffectiveEndDate = h.EffectiveEndDate,
                ChangeReason = h.ChangeReason,
                Remark = h.Remark,
                Nrc = s.Nrc,
                Phone = s.Phone,
                EmergencyContactPhone = s.EmergencyContactPhone,
                Address = s.Address,
                JoinDate = s.JoinDate,
                DelFg = h.DelFg,
                CreatedDate = h.CreatedDate,
                ModifiedDate = h.ModifiedDate
            })
            .OrderByDescending(x => x.EffectiveStartDate)
            .ThenByDescending(x => x.Id);
    }
}
