/*
 * Keeps staff records and reads them back with salary and position taken from job history.
 * GetQuery and the lookup both use StaffJobHistoryService.InForce for today in Myanmar time, so
 * the BaseSalary a staff member shows follows their job history. Creation takes the StaffCode from
 * the serial tracker. Inside one transaction it can also write the first job-history record.
 * IsDuplicate guards StaffCode on both create and update.
 */
using Database.AppDbContextModels;
using Domain.Features.SerialTrackerFeatures;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.StaffPayrollFeatures.StaffFeatures;

/// <summary>
/// Deletes are soft: DelFg marks a staff member as gone, and every read but paging with
/// IncludeDeleted leaves those rows out.
/// </summary>
public class StaffService : IStaffService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;
    private readonly ISerialTrackerService _serialTrackerService;

    public StaffService(
        AppDbContext context,
        IBaseService baseService,
        ISerialTrackerService serialTrackerService)
    {
        _context = context;
        _baseService = baseService;
        _serialTrackerService = serialTrackerService;
    }

    public async Task<Result<List<StaffResponseModel>>> GetAllStaffAsync()
    {
        var staff = await GetQuery().OrderBy(x => x.StaffCode).ToListAsync();
        return Result<List<StaffResponseModel>>.Success(staff, "Success");
    }

    public async Task<Result<PagingResponse<StaffResponseModel>>> GetPagination(StaffListRequestModel request)
    {
        // Search and Sort work on the projected StaffResponseModel, so the searched columns are
        // that model's properties, and BaseSalary is the in-force salary.
        var query = GetQuery(request.IncludeDeleted)
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting);

        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<StaffResponseModel>> GetStaffByIdAsync(int id)
    {
        // This read runs through GetQuery, so a soft-deleted staff member comes back as not found,
        // the same as an unknown id.
        var staff = await GetQuery().FirstOrDefaultAsync(x => x.Id == id);
        if (staff == null)
            return Result<StaffResponseModel>.NotFoundError("{0} is not found.".Format("Staff"));

        return Result<StaffResponseModel>.Success(staff, "Success");
    }

    /// <summary>
    /// StaffCode is generated from the serial tracker, whatever the client sent. A positive
    /// BaseSalary starts the first job-history record: this position from the join date.
    /// </summary>
    public async Task<Result<StaffResponseModel>> CreateStaffAsync(StaffRequestModel request)
    {
        // An early return inside the using disposes the transaction without a commit, which rolls
        // it back. An exception is rolled back explicitly and then rethrown.
        using var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            var generatedCode = await _serialTrackerService.GenerateSerialCodeAsync("ST", true);
            if (string.IsNullOrEmpty(generatedCode))
                return Result<StaffResponseModel>.BadRequestError("Invalid serial tracker code.");

            // The generated code is put on the request first so that IsDuplicate checks it. It is
            // set again on the entity after Adapt copies the request's fields onto a new Staff.
            request.StaffCode = generatedCode;
            if (await IsDuplicate(request))
                return Result<StaffResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Staff Code"));

            var item = request.Adapt<Staff>();
            item.StaffCode = generatedCode;
            item.CreatedDate = _baseService.CurrentMyanmarDateTime;
            item.DelFg = false;

            await _context.Staffs.AddAsync(item);
            // Saving here fills item.Id, which the job-history record below needs as its StaffId.
            await _context.SaveChangesAsync();

            // A zero or negative BaseSalary writes no history, so reads show a BaseSalary of 0
            // until a record is added. Otherwise the record has no end date and stays in force
            // from JoinDate until a record with a later start takes over.
            if (request.BaseSalary > 0)
            {
                await _context.StaffJobHistories.AddAsync(new StaffJobHistory
                {
                    StaffId = item.Id,
                    Position = item.Position,
                    BaseSalary = request.BaseSalary,
                    EffectiveStartDate = item.JoinDate,
                    CreatedDate = item.CreatedDate
                });
                await _context.SaveChangesAsync();
            }
            await transaction.CommitAsync();

            return Result<StaffResponseModel>.Success("{0} is created successfully.".Format("Staff"));
        }
        catch (Exception)
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// BaseSalary is not stored on the staff member, so an update leaves the salary to job history.
    /// </summary>
    public async Task<Result<StaffResponseModel>> UpdateStaffAsync(StaffRequestModel request)
    {
        // IsDuplicate leaves this Id out, so saving a staff member with their own unchanged code
        // passes.
        if (await IsDuplicate(request))
            return Result<StaffResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Staff Code"));

        var item = await _context.Staffs.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<StaffResponseModel>.NotFoundError("{0} is not found.".Format("Staff"));

        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.Staffs.Update(item);
        await _context.SaveChangesAsync();

        return Result<StaffResponseModel>.Success("{0} is updated successfully.".Format("Staff"));
    }

    public async Task<Result<StaffResponseModel>> DeleteStaffAsync(int id)
    {
        // A staff member who is already deleted is not found, so a second delete fails instead of
        // touching ModifiedDate again.
        var item = await _context.Staffs.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<StaffResponseModel>.NotFoundError("{0} is not found.".Format("Staff"));

        // Only the staff row changes. Their job-history records keep DelFg false, but the
        // job-history lists join only to live staff, so those records stop showing.
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.Staffs.Update(item);
        await _context.SaveChangesAsync();

        return Result<StaffResponseModel>.Success("{0} is deleted successfully.".Format("Staff"));
    }

    public async Task<Result<List<StaffLookupResponseModel>>> GetStaffLookupAsync()
    {
        // The date is computed once and InForce stays a query, so each position comes from a
        // subquery within the same database call. If no record is in force, the staff row's own
        // Position is used.
        var inForce = StaffJobHistoryService.InForce(_context.StaffJobHistories, DateOnly.FromDateTime(_baseService.CurrentMyanmarDateTime));
        var data = await _context.Staffs
            .Where(x => !x.DelFg)
            .OrderBy(x => x.StaffCode)
            .Select(x => new StaffLookupResponseModel
            {
                Id = x.Id,
                StaffCode = x.StaffCode,
                Name = x.Name,
                Position = inForce.Where(h => h.StaffId == x.Id).Select(h => h.Position).FirstOrDefault() ?? x.Position,
                Nrc = x.Nrc,
                Dob = x.Dob,
                Gender = x.Gender
            })
            .ToListAsync();

        return Result<List<StaffLookupResponseModel>>.Success(data, "Success");
    }

    /// <summary>
    /// Matches the code ignoring case and outer spaces among live staff other than this one.
    /// </summary>
    private async Task<bool> IsDuplicate(StaffRequestModel requestModel)
    {
        // Both sides are trimmed and lower-cased, so " ab12 " matches "AB12". Deleted staff are
        // ignored, so their codes can be used again.
        var query = _context.Staffs
            .Where(x => !x.DelFg && x.StaffCode.Trim().ToLower() == requestModel.StaffCode.Trim().ToLower());

        // An Id of 0 or less is checked against every live staff member; a positive Id leaves that
        // row out.
        if (requestModel.Id > 0)
            query = query.Where(x => x.Id != requestModel.Id);

        return await query.AnyAsync();
    }

    private List<string> GetSearchableColumns() => new()
    {
        nameof(StaffResponseModel.StaffCode),
        nameof(StaffResponseModel.Name),
        nameof(StaffResponseModel.Position),
        nameof(StaffResponseModel.Nrc),
        nameof(StaffResponseModel.Phone),
        nameof(StaffResponseModel.Address)
    };

    /// <summary>
    /// BaseSalary is the salary of the job-history record in force today, 0 when none is.
    /// </summary>
    private IQueryable<StaffResponseModel> GetQuery(bool includeDeleted = false)
    {
        var inForce = StaffJobHistoryService.InForce(_context.StaffJobHistories, DateOnly.FromDateTime(_baseService.CurrentMyanmarDateTime));
        var query = _context.Staffs.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        // The cast to decimal? lets an empty subquery come back as null, and ?? turns that into 0.
        // A staff member with no record in force today, such as one whose only record starts next
        // month, shows 0.
        return query.Select(x => new StaffResponseModel
        {
            Id = x.Id,
            StaffCode = x.StaffCode,
            Name = x.Name,
            Position = x.Position,
            Nrc = x.Nrc,
            Dob = x.Dob,
            Gender = x.Gender,
            JoinDate = x.JoinDate,
            Phone = x.Phone,
            Address = x.Address,
            EmergencyContactName = x.EmergencyContactName,
            EmergencyContactPhone = x.EmergencyContactPhone,
            EmergencyContactRelation = x.EmergencyContactRelation,
            EmergencyContactAddress = x.EmergencyContactAddress,
            Remark = x.Remark,
            BaseSalary = inForce.Where(h => h.StaffId == x.Id).Select(h => (decimal?)h.BaseSalary).FirstOrDefault() ?? 0,
            DelFg = x.DelFg,
            CreatedDate = x.CreatedDate,
            ModifiedDate = x.ModifiedDate
        });
    }
}
