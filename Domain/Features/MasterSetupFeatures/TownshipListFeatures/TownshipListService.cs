/*
 * Serves the village delivery list over AppDbContext. Reads leave out rows with DelFg set, and
 * create takes a VillageCode from the serial tracker inside a database transaction. Update and
 * delete change the live row in place and save it. IsDuplicate keeps names unique among live
 * villages and runs before the code is generated on create and before the row is loaded on update.
 * Audit dates come from the base service's CurrentMyanmarDateTime, and every outcome is a Result.
 */
using Database.AppDbContextModels;
using Domain.Features.SerialTrackerFeatures;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.MasterSetupFeatures.TownshipListFeatures;

/// <summary>
/// Deletes are soft: DelFg marks a village as retired, and every read but paging with
/// IncludeDeleted leaves those rows out.
/// </summary>
public class TownshipListService : ITownshipListService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;
    private readonly ISerialTrackerService _serialTrackerService;

    public TownshipListService(
        AppDbContext context,
        IBaseService baseService,
        ISerialTrackerService serialTrackerService)
    {
        _context = context;
        _baseService = baseService;
        _serialTrackerService = serialTrackerService;
    }

    public async Task<Result<List<TownshipListResponseModel>>> GetAllTownshipListsAsync()
    {
        // Loads entities ordered by VillageCode and maps them with Adapt afterwards, whereas
        // paging projects inside the query.
        var items = await _context.TownshipLists
            .Where(x => !x.DelFg)
            .OrderBy(x => x.VillageCode)
            .ToListAsync();

        return Result<List<TownshipListResponseModel>>.Success(items.Adapt<List<TownshipListResponseModel>>(), "Success");
    }

    public async Task<Result<PagingResponse<TownshipListResponseModel>>> GetPagination(TownshipListListRequestModel request)
    {
        var query = GetQuery(request.IncludeDeleted)
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting);

        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<TownshipListResponseModel>> GetTownshipListByIdAsync(int id)
    {
        var item = await _context.TownshipLists.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<TownshipListResponseModel>.NotFoundError("{0} is not found.".Format("Township List"));

        return Result<TownshipListResponseModel>.Success(item.Adapt<TownshipListResponseModel>(), "Success");
    }

    /// <summary>
    /// VillageCode is generated from the serial tracker ("V"), whatever the client sent; a rejected
    /// request takes no code.
    /// </summary>
    public async Task<Result<TownshipListResponseModel>> CreateTownshipListAsync(TownshipListRequestModel request)
    {
        // Any return before CommitAsync leaves the transaction uncommitted, and disposing it at
        // the end of the method rolls it back.
        using var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            if (await IsDuplicate(request))
                return Result<TownshipListResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Township List Name"));

            var generatedCode = await _serialTrackerService.GenerateSerialCodeAsync("V", true);
            // A null or empty code from the tracker ends creation with a bad-request error before
            // anything is added.
            if (string.IsNullOrEmpty(generatedCode))
                return Result<TownshipListResponseModel>.BadRequestError("Invalid serial tracker code.");

            var item = request.Adapt<TownshipList>();
            // Set after Mapster builds the entity, together with CreatedDate and DelFg, so those
            // three never come from the mapping.
            item.VillageCode = generatedCode;
            item.CreatedDate = _baseService.CurrentMyanmarDateTime;
            item.DelFg = false;

            await _context.TownshipLists.AddAsync(item);
            await _context.SaveChangesAsync();
            // Commit follows a successful save. An exception anywhere in the try block rolls back
            // and is rethrown unchanged.
            await transaction.CommitAsync();

            return Result<TownshipListResponseModel>.Success("{0} is created successfully.".Format("Township List"));
        }
        catch (Exception)
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<Result<TownshipListResponseModel>> UpdateTownshipListAsync(TownshipListRequestModel request)
    {
        // A clashing name reports a duplicate even when the Id matches no live village, because
        // this check comes first.
        if (await IsDuplicate(request))
            return Result<TownshipListResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Township List Name"));

        var item = await _context.TownshipLists.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<TownshipListResponseModel>.NotFoundError("{0} is not found.".Format("Township List"));

        // Copies the request's matching fields onto the tracked row. Update then marks every
        // column as modified for the save.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.TownshipLists.Update(item);
        await _context.SaveChangesAsync();

        return Result<TownshipListResponseModel>.Success("{0} is updated successfully.".Format("Township List"));
    }

    public async Task<Result<TownshipListResponseModel>> DeleteTownshipListAsync(int id)
    {
        // Only a live village is found, so a second delete of the same id returns not found. The
        // row stays, and only DelFg and ModifiedDate change.
        var item = await _context.TownshipLists.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<TownshipListResponseModel>.NotFoundError("{0} is not found.".Format("Township List"));

        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.TownshipLists.Update(item);
        await _context.SaveChangesAsync();

        return Result<TownshipListResponseModel>.Success("{0} is deleted successfully.".Format("Township List"));
    }

    /// <summary>
    /// As for raw materials: the English name ignoring case and outer spaces, or the Myanmar name
    /// after trimming, among live villages other than this one.
    /// </summary>
    private async Task<bool> IsDuplicate(TownshipListRequestModel requestModel)
    {
        // Either name can clash on its own. For example, a request "Village A " matches a stored
        // "village a" by English name even when the Myanmar names differ. The Myanmar name is only
        // trimmed, so it must otherwise match exactly.
        var query = _context.TownshipLists
            .Where(x => !x.DelFg && (x.TownshipListNameEng.Trim().ToLower() == requestModel.TownshipListNameEng.Trim().ToLower()
                || x.TownshipListName.Trim() == requestModel.TownshipListName.Trim()));

        // On update the village's own row is left out, so resaving village 4 unchanged passes. On
        // create the Id is 0 and nothing is excluded.
        if (requestModel.Id > 0)
            query = query.Where(x => x.Id != requestModel.Id);

        return await query.AnyAsync();
    }

    private List<string> GetSearchableColumns() => new()
    {
        nameof(TownshipListResponseModel.VillageCode),
        nameof(TownshipListResponseModel.TownshipListNameEng),
        nameof(TownshipListResponseModel.TownshipListName),
        nameof(TownshipListResponseModel.TownshipName),
        nameof(TownshipListResponseModel.Remark)
    };

    private IQueryable<TownshipListResponseModel> GetQuery(bool includeDeleted = false)
    {
        // With includeDeleted set to true the DelFg filter is skipped, so paging can list retired
        // villages. A null CreatedBy projects as 0.
        var query = _context.TownshipLists.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        return query.Select(x => new TownshipListResponseModel
        {
            Id = x.Id,
            VillageCode = x.VillageCode,
            TownshipListNameEng = x.TownshipListNameEng,
            TownshipListName = x.TownshipListName,
            TownshipName = x.TownshipName,
            DeliveryFee = x.DeliveryFee,
            Remark = x.Remark,
            DelFg = x.DelFg,
            CreatedDate = x.CreatedDate,
            CreatedBy = x.CreatedBy ?? 0,
            ModifiedDate = x.ModifiedDate,
            ModifiedBy = x.ModifiedBy
        });
    }
}
