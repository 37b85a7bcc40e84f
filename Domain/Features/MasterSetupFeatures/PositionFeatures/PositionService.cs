/*
 * Reads and writes positions through AppDbContext and reports every outcome as a Result. The full
 * list maps loaded entities with Mapster, while the paginated list projects a query that shared
 * extensions search, sort and page. Create and update both run the name-clash check first, and
 * neither uses a transaction.
 */
using Database.AppDbContextModels;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.MasterSetupFeatures.PositionFeatures;

/// <summary>
/// Deletes are soft (DelFg). GetAll feeds the staff form's position list.
/// </summary>
public class PositionService : IPositionService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public PositionService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    /// <summary>
    /// Returns live positions only, ordered by name; with none stored, the result is an empty list.
    /// </summary>
    public async Task<Result<List<PositionResponseModel>>> GetAllPositionsAsync()
    {
        var positions = await _context.Positions
            .Where(x => !x.DelFg)
            .OrderBy(x => x.PositionName)
            .ToListAsync();

        return Result<List<PositionResponseModel>>.Success(positions.Adapt<List<PositionResponseModel>>(), "Success");
    }

    public async Task<Result<PagingResponse<PositionResponseModel>>> GetPagination(PositionListRequestModel request)
    {
        // Only picks the base query and the searchable columns; Search, Sort and ToPageResponse
        // apply the keyword, order and page from PageSetting.
        var query = GetQuery(request.IncludeDeleted)
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting);

        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<PositionResponseModel>> GetPositionByIdAsync(int id)
    {
        // A soft-deleted id is treated as missing and yields NotFound.
        var position = await _context.Positions.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (position == null)
            return Result<PositionResponseModel>.NotFoundError("{0} is not found.".Format("Position"));

        return Result<PositionResponseModel>.Success(position.Adapt<PositionResponseModel>(), "Success");
    }

    public async Task<Result<PositionResponseModel>> CreatePositionAsync(PositionRequestModel request)
    {
        // Create sends Id 0, so the name is compared with every live position, and a clash returns
        // before anything is mapped or saved.
        if (await IsDuplicate(request))
            return Result<PositionResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Position Name"));

        var item = request.Adapt<Position>();
        item.CreatedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = false;

        await _context.Positions.AddAsync(item);
        await _context.SaveChangesAsync();

        // On success the Result carries only the message, not the new position.
        return Result<PositionResponseModel>.Success("{0} is created successfully.".Format("Position"));
    }

    public async Task<Result<PositionResponseModel>> UpdatePositionAsync(PositionRequestModel request)
    {
        // The clash check runs before the lookup, so an unknown id with a clashing name gets
        // DuplicateRecord rather than NotFound.
        if (await IsDuplicate(request))
            return Result<PositionResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Position Name"));

        var item = await _context.Positions.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<PositionResponseModel>.NotFoundError("{0} is not found.".Format("Position"));

        // Mapster copies every matching request property onto the tracked row, CreatedBy included,
        // before the modified date is stamped.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.Positions.Update(item);
        await _context.SaveChangesAsync();

        return Result<PositionResponseModel>.Success("{0} is updated successfully.".Format("Position"));
    }

    public async Task<Result<PositionResponseModel>> DeletePositionAsync(int id)
    {
        var item = await _context.Positions.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<PositionResponseModel>.NotFoundError("{0} is not found.".Format("Position"));

        // Soft delete: the row stays, reads skip it by DelFg, and deleting it again returns
        // NotFound. Once deleted, its name no longer counts as a clash.
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.Positions.Update(item);
        await _context.SaveChangesAsync();

        return Result<PositionResponseModel>.Success("{0} is deleted successfully.".Format("Position"));
    }

    /// <summary>
    /// Matches the name ignoring case and outer spaces among live positions other than this one.
    /// </summary>
    private async Task<bool> IsDuplicate(PositionRequestModel requestModel)
    {
        var query = _context.Positions
            .Where(x => !x.DelFg && x.PositionName.Trim().ToLower() == requestModel.PositionName.Trim().ToLower());

        // Update skips its own row. For example, renaming position 3 from " Cashier" to "cashier"
        // matches only row 3 after trimming and lowering, and this filter drops it, so there is no
        // clash.
        if (requestModel.Id > 0)
            query = query.Where(x => x.Id != requestModel.Id);

        return await query.AnyAsync();
    }

    /// <summary>
    /// The keyword is matched only against the name and the remark.
    /// </summary>
    private List<string> GetSearchableColumns() => new()
    {
        nameof(PositionResponseModel.PositionName),
        nameof(PositionResponseModel.Remark)
    };

    private IQueryable<PositionResponseModel> GetQuery(bool includeDeleted = false)
    {
        var query = _context.Positions.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        // With includeDeleted true, soft-deleted positions appear with DelFg set, and a stored
        // null creator becomes 0.
        return query.Select(x => new PositionResponseModel
        {
            Id = x.Id,
            PositionName = x.PositionName,
            Remark = x.Remark,
            DelFg = x.DelFg,
            CreatedDate = x.CreatedDate,
            CreatedBy = x.CreatedBy ?? 0,
            ModifiedDate = x.ModifiedDate,
            ModifiedBy = x.ModifiedBy
        });
    }
}
