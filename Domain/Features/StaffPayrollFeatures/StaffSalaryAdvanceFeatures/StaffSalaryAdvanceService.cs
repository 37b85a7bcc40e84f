/*
 * Serves staff salary advances from the database. Every read goes through GetQuery, which drops
 * soft-deleted rows and attaches staff details. Writes load or add the StaffSalaryAdvance entity
 * directly and save through the shared context. Delete never removes a row: it sets DelFg, so
 * later reads, updates and deletes treat the advance as gone. Create, update and delete answer
 * with a message only, with no record in Data.
 */
using Database.AppDbContextModels;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;

public class StaffSalaryAdvanceService : IStaffSalaryAdvanceService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public StaffSalaryAdvanceService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    public async Task<Result<List<StaffSalaryAdvanceResponseModel>>> GetAllAdvancesAsync()
    {
        // Sorted ascending by AdvanceDate, so the oldest advance is first; the whole set is loaded
        // with no paging.
        var response = await GetQuery().OrderBy(x => x.AdvanceDate).ToListAsync();
        return Result<List<StaffSalaryAdvanceResponseModel>>.Success(response, "Success");
    }

    public async Task<Result<PagingResponse<StaffSalaryAdvanceResponseModel>>> GetPagination(StaffSalaryAdvanceListRequestModel request)
    {
        // Filters with PageSetting's search over the columns from GetSearchableColumns, then
        // orders by PageSetting, and ToPageResponse cuts the page and produces the Result.
        var query = GetQuery().Search(request.PageSetting, GetSearchableColumns()).Sort(request.PageSetting);
        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<StaffSalaryAdvanceResponseModel>> GetAdvanceByIdAsync(int id)
    {
        // GetQuery already excludes rows with DelFg set, so a deleted advance's id gets NotFound
        // just like an unknown one.
        var advance = await GetQuery().FirstOrDefaultAsync(x => x.Id == id);
        if (advance == null)
            return Result<StaffSalaryAdvanceResponseModel>.NotFoundError("{0} is not found.".Format("Staff Salary Advance"));

        return Result<StaffSalaryAdvanceResponseModel>.Success(advance, "Success");
    }

    /// <summary>
    /// A new advance is open: nothing is repaid yet, so the remaining amount is the whole advance.
    /// </summary>
    public async Task<Result<StaffSalaryAdvanceResponseModel>> CreateAdvanceAsync(StaffSalaryAdvanceRequestModel request)
    {
        // Mapster copies the matching request fields into a new entity; the lines below then
        // overwrite the fields the request must not decide.
        var item = request.Adapt<StaffSalaryAdvance>();
        item.RemainingAmount = item.AdvanceAmount;
        item.IsSettled = false;
        item.CreatedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = false;

        await _context.StaffSalaryAdvances.AddAsync(item);
        // The advance is only written here; the Id the database assigns is not returned to the
        // caller.
        await _context.SaveChangesAsync();

        return Result<StaffSalaryAdvanceResponseModel>.Success("{0} is created successfully.".Format("Staff Salary Advance"));
    }

    public async Task<Result<StaffSalaryAdvanceResponseModel>> UpdateAdvanceAsync(StaffSalaryAdvanceRequestModel request)
    {
        // The entity is loaded tracked, so the changes Adapt makes below are what SaveChangesAsync
        // writes.
        var item = await _context.StaffSalaryAdvances.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<StaffSalaryAdvanceResponseModel>.NotFoundError("{0} is not found.".Format("Staff Salary Advance"));

        // Copies the request onto the loaded entity in place; unlike create, no field such as
        // RemainingAmount is reset after the copy.
        request.Adapt(item);
        // Set after Adapt so the mapping cannot overwrite the modification time.
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        await _context.SaveChangesAsync();

        return Result<StaffSalaryAdvanceResponseModel>.Success("{0} is updated successfully.".Format("Staff Salary Advance"));
    }

    public async Task<Result<StaffSalaryAdvanceResponseModel>> DeleteAdvanceAsync(int id)
    {
        // Soft-deleted rows are skipped, so deleting the same id twice returns NotFound the second
        // time.
        var item = await _context.StaffSalaryAdvances.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<StaffSalaryAdvanceResponseModel>.NotFoundError("{0} is not found.".Format("Staff Salary Advance"));

        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;
        await _context.SaveChangesAsync();

        return Result<StaffSalaryAdvanceResponseModel>.Success("{0} is deleted successfully.".Format("Staff Salary Advance"));
    }

    /// <summary>
    /// These names must match properties of StaffSalaryAdvanceResponseModel, since Search runs over
    /// GetQuery's projected rows, not the entity.
    /// </summary>
    private static List<string> GetSearchableColumns() => new()
    {
        nameof(StaffSalaryAdvanceResponseModel.StaffNo),
        nameof(StaffSalaryAdvanceResponseModel.StaffName),
        nameof(StaffSalaryAdvanceResponseModel.Position),
        nameof(StaffSalaryAdvanceResponseModel.NRCNo),
        nameof(StaffSalaryAdvanceResponseModel.Remark)
    };

    /// <summary>
    /// Live advances, each joined with its staff member (a left join, so an advance whose staff row
    /// is missing still shows).
    /// </summary>
    private IQueryable<StaffSalaryAdvanceResponseModel> GetQuery()
    {
        return _context.StaffSalaryAdvances
            .Where(x => !x.DelFg)
            .GroupJoin(_context.Staffs, a => a.StaffId, s => s.Id, (a, staffs) => new { a, staffs })
            .SelectMany(x => x.staffs.DefaultIfEmpty(), (x, s) => new StaffSalaryAdvanceResponseModel
            {
                Id = x.a.Id,
                StaffId = x.a.StaffId,
                StaffNo = s != null ? s.StaffCode : string.Empty,
                StaffName = s != null ? s.Name : string.Empty,
                Position = s != null ? s.Position : string.Empty,
                NRCNo = s != null ? s.Nrc : string.Empty,
                AdvanceDate = x.a.AdvanceDate,
                AdvanceAmount = x.a.AdvanceAmount,
                MonthlyRepaymentAmount = x.a.MonthlyRepaymentAmount,
                RemainingAmount = x.a.RemainingAmount,
                IsSettled = x.a.IsSettled,
                Remark = x.a.Remark,
                DelFg = x.a.DelFg,
                CreatedDate = x.a.CreatedDate,
                ModifiedDate = x.a.ModifiedDate
            });
    }
}
