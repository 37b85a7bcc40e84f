/*
 * Provides listing, paging, lookup, create, update and soft delete for raw material records
 * through the EF Core context. Lookups and the default listings skip rows whose DelFg is set, and
 * delete sets that flag rather than removing the row. Create and update both run the name
 * duplicate check first. Create also takes its code from the serial tracker inside a transaction
 * that is rolled back if a step throws. Paging builds a projection joined to product units, then
 * applies the shared Search, Sort and ToPageResponse extensions to it.
 */
using Domain.Features.SerialTrackerFeatures;
using Mapster;
using Database.AppDbContextModels;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.RawMaterialFeatures;

public class RawMaterialService : IRawMaterialService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;
    private readonly ISerialTrackerService _serialTrackerService;

    public RawMaterialService(
        AppDbContext context,
        IBaseService baseService,
        ISerialTrackerService serialTrackerService)
    {
        _context = context;
        _baseService = baseService;
        _serialTrackerService = serialTrackerService;
    }
    public async Task<Result<List<RawMaterialResponseModel>>> GetAllRawMaterialsAsync()
    {
        try
        {
            // Soft-deleted rows are filtered out and the rest are sorted by code, then the whole
            // set is loaded before Mapster maps it, with no paging.
            var rawMaterialDb = await _context.RawMaterials
               .Where(r => !r.DelFg)
               .OrderBy(r => r.RmCode)
               .ToListAsync();

            var response = rawMaterialDb.Adapt<List<RawMaterialResponseModel>>();

            return Result<List<RawMaterialResponseModel>>.Success(response, "Success");
        }
        catch (Exception)
        {
            throw;
        }
    }

    public async Task<Result<PagingResponse<RawMaterialResponseModel>>> GetPagination(RawMaterialListRequestModel request)
    {
        try
        {
            // GetQuery returns an unexecuted IQueryable, so the search filter and sort compose
            // into the one query that ToPageResponse runs for the requested page.
            var query = GetQuery(request.IncludeDeleted);
            var searchableColumns = GetSearchableColumns();
            query = query.Search(request.PageSetting, searchableColumns);
            query = query.Sort(request.PageSetting);

            var response = query.ToPageResponse(request.PageSetting);
            return response;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public async Task<Result<RawMaterialResponseModel>> GetRawMaterialByIdAsync(int id)
    {
        try
        {
            // A soft-deleted row gives the same not-found result as an id that does not exist.
            var rawMaterialDb = await _context.RawMaterials
                .FirstOrDefaultAsync(r => r.Id == id && !r.DelFg);

            if (rawMaterialDb is null)
            {
                return Result<RawMaterialResponseModel>.NotFoundError("{0} is not found.".Format("Raw Material"));
            }

            var response = rawMaterialDb.Adapt<RawMaterialResponseModel>();

            return Result<RawMaterialResponseModel>.Success(response, "Success");
        }
        catch (Exception)
        {
            throw;
        }
    }

    public async Task<Result<RawMaterialResponseModel>> CreateRawMaterialAsync(RawMaterialRequestModel request)
    {
        // The duplicate check and serial generation run inside this transaction. An early return
        // leaves it uncommitted, and disposal by using then ends it without a commit.
        using var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            if (await IsDuplicate(request))
            {
                return Result<RawMaterialResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Raw Material Name"));
            }

            // An empty or null code from the tracker stops the create with a bad-request result
            // before anything is added.
            string serialCode = await _serialTrackerService.GenerateSerialCodeAsync("RM", true);

            if (string.IsNullOrEmpty(serialCode))
            {
                return Result<RawMaterialResponseModel>.BadRequestError("Invalid serial tracker code.");
            }

            var rawMaterialDb = request.Adapt<RawMaterial>();
            // The generated code replaces any RmCode mapped from the request, and DelFg is forced
            // false so the new row is visible to the default reads.
            rawMaterialDb.RmCode = serialCode;
            rawMaterialDb.CreatedDate = _baseService.CurrentMyanmarDateTime;
            rawMaterialDb.DelFg = false;

            await _context.RawMaterials.AddAsync(rawMaterialDb);
            await _context.SaveChangesAsync();
            await transaction.CommitAsync();

            return Result<RawMaterialResponseModel>.Success("{0} is created successfully.".Format("Raw Material"));
        }
        catch (Exception)
        {
            // Any failure in the check, the serial call or the save is rolled back before the
            // exception goes to the caller.
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<Result<RawMaterialResponseModel>> UpdateRawMaterialAsync(RawMaterialRequestModel request)
    {
        try
        {
            // Because request.Id is positive here, IsDuplicate leaves out the row itself. Renaming
            // id 5 from "Sugar" to "sugar " therefore only clashes with other rows.
            if (await IsDuplicate(request))
            {
                return Result<RawMaterialResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Raw Material Name"));
            }

            // The entity is loaded tracked, so the mapped values below are written to this row,
            // and a soft-deleted row cannot be updated.
            var rawMaterialDb = await _context.RawMaterials
               .FirstOrDefaultAsync(r => r.Id == request.Id && !r.DelFg);

            if (rawMaterialDb is null)
            {
                return Result<RawMaterialResponseModel>.NotFoundError("{0} is not found.".Format("Raw Material"));
            }

            // Mapster copies the request onto the tracked entity, including Id and any fields the
            // request carries; CreatedBy is put back from the stored row.
            var (rmCode, createdBy) = (rawMaterialDb.RmCode, rawMaterialDb.CreatedBy);
            request.Adapt(rawMaterialDb);
            rawMaterialDb.CreatedBy = createdBy;

            // The mapping can overwrite RmCode from the request, so a blank result keeps the
            // stored code rather than being saved empty.
            if (string.IsNullOrWhiteSpace(rawMaterialDb.RmCode))
            {
                rawMaterialDb.RmCode = rmCode;
            }
            // CreatedDate is not restored, so it takes whatever the request mapping put there.
            rawMaterialDb.ModifiedDate = _baseService.CurrentMyanmarDateTime;
            // Update marks every column modified, so the whole row is written, not just the
            // changed fields.
            _context.RawMaterials.Update(rawMaterialDb);
            await _context.SaveChangesAsync();

            return Result<RawMaterialResponseModel>.Success("{0} is updated successfully.".Format("Raw Material"));
        }
        catch (Exception)
        {
            throw;
        }
    }

    public async Task<Result<RawMaterialResponseModel>> DeleteRawMaterialAsync(int id)
    {

        try
        {
            var rawMaterialDb = await _context.RawMaterials
               .FirstOrDefaultAsync(r => r.Id == id && !r.DelFg);

            if (rawMaterialDb is null)
            {
                return Result<RawMaterialResponseModel>.NotFoundError("{0} is not found.".Format("Raw Material"));
            }

            rawMaterialDb.ModifiedDate = _baseService.CurrentMyanmarDateTime;
            // The row stays in the table and can still be listed when GetPagination is called with
            // IncludeDeleted.
            rawMaterialDb.DelFg = true;
            _context.RawMaterials.Update(rawMaterialDb);
            await _context.SaveChangesAsync();

            return Result<RawMaterialResponseModel>.Success("{0} is deleted successfully.".Format("Raw Material"));
        }
        catch (Exception)
        {
            throw;
        }
    }

    // Private Methods   
    private async Task<bool> IsDuplicate(RawMaterialRequestModel requestModel)
    {
        // English names match after trimming and lower-casing, and Myanmar names match after
        // trimming only. A match on either counts, so a stored " Sugar " blocks a request for
        // "sugar". Deleted rows are ignored, so their names can be reused.
        var query = _context.RawMaterials
            .Where(x => !x.DelFg && (x.NameEn.Trim().ToLower() == requestModel.NameEn.Trim().ToLower() || x.NameMm.Trim() == requestModel.NameMm.Trim()));

        // A create request has no positive Id, so every live row is compared.
        if (requestModel.Id > 0)
            query = query.Where(x => x.Id != requestModel.Id);

        return await query.AnyAsync();
    }

    /// <summary>
    /// Search runs against the projection from GetQuery, so these names must match
    /// RawMaterialResponseModel properties filled there.
    /// </summary>
    private List<string> GetSearchableColumns() => new()
    {
        nameof(RawMaterialResponseModel.RmCode),
        nameof(RawMaterialResponseModel.NameEn),
        nameof(RawMaterialResponseModel.NameMm),
        nameof(RawMaterialResponseModel.Type),
        nameof(RawMaterialResponseModel.UnitName),
        nameof(RawMaterialResponseModel.Remark)
    };

    private IQueryable<RawMaterialResponseModel> GetQuery(bool includeDeleted = false)
    {
        var query = _context.RawMaterials.AsQueryable();
        // Without includeDeleted, soft-deleted rows are removed before the join.
        if (!includeDeleted) query = query.Where(x => !x.DelFg);
        // GroupJoin followed by SelectMany with DefaultIfEmpty forms a left join, so a raw
        // material with no matching unit still appears with a null UnitName. A unit "Kilogram"
        // with symbol "kg" gives "Kilogram (kg)", and a null CreatedBy becomes 0.
        return query
            .GroupJoin(_context.ProductUnits,
                rm => rm.UnitId,
                u => u.Id,
                (rm, units) => new { rm, units })
            .SelectMany(x => x.units.DefaultIfEmpty(), (x, u) => new RawMaterialResponseModel
            {
                Id = x.rm.Id,
                RmCode = x.rm.RmCode,
                NameEn = x.rm.NameEn,
                NameMm = x.rm.NameMm,
                Type = x.rm.Type,
                UnitId = x.rm.UnitId,
                UnitName = u != null ? u.UnitName + " (" + u.Symbol + ")" : null,
                Remark = x.rm.Remark,
                DelFg = x.rm.DelFg,
                CreatedDate = x.rm.CreatedDate,
                CreatedBy = x.rm.CreatedBy ?? 0,
                ModifiedDate = x.rm.ModifiedDate,
                ModifiedBy = x.rm.ModifiedBy
            });
    }
}
