/*
 * Reads and writes categories through AppDbContext and reports every outcome as a Result. The full
 * list maps loaded entities with Mapster, while the paginated list builds a projected query that
 * shared extensions search, sort and page. Create and update both run the name-clash check first;
 * only create draws a serial code and runs inside a transaction.
 */
using Database.AppDbContextModels;
using Domain.Features.SerialTrackerFeatures;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.MasterSetupFeatures.CategoryFeatures;

/// <summary>
/// Deletes are soft (DelFg); CateCode comes from the serial tracker's "CAT" prefix on create.
/// </summary>
public class CategoryService : ICategoryService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;
    private readonly ISerialTrackerService _serialTrackerService;

    public CategoryService(
        AppDbContext context,
        IBaseService baseService,
        ISerialTrackerService serialTrackerService)
    {
        _context = context;
        _baseService = baseService;
        _serialTrackerService = serialTrackerService;
    }

    /// <summary>
    /// Returns live categories only, ordered by code; with none stored, the result is a successful
    /// empty list.
    /// </summary>
    public async Task<Result<List<CategoryResponseModel>>> GetAllCategoriesAsync()
    {
        var categories = await _context.Categories
            .Where(x => !x.DelFg)
            .OrderBy(x => x.CateCode)
            .ToListAsync();

        return Result<List<CategoryResponseModel>>.Success(categories.Adapt<List<CategoryResponseModel>>(), "Success");
    }

    /// <summary>
    /// Only picks the base query and the searchable columns; the shared Search, Sort and
    /// ToPageResponse extensions apply the keyword, order and page from PageSetting.
    /// </summary>
    public async Task<Result<PagingResponse<CategoryResponseModel>>> GetPagination(CategoryListRequestModel request)
    {
        var query = GetQuery(request.IncludeDeleted)
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting);

        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<CategoryResponseModel>> GetCategoryByIdAsync(int id)
    {
        // A soft-deleted id is treated the same as a missing one and yields NotFound.
        var category = await _context.Categories.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (category == null)
            return Result<CategoryResponseModel>.NotFoundError("{0} is not found.".Format("Category"));

        return Result<CategoryResponseModel>.Success(category.Adapt<CategoryResponseModel>(), "Success");
    }

    public async Task<Result<CategoryResponseModel>> CreateCategoryAsync(CategoryRequestModel request)
    {
        // An early return leaves without a commit, and disposing an uncommitted transaction rolls
        // it back, so a rejected create writes nothing through this context.
        using var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            if (await IsDuplicate(request))
                return Result<CategoryResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Category Name"));

            // Requested only after the duplicate check passes, so a clashing name never draws a
            // serial code.
            var generatedCode = await _serialTrackerService.GenerateSerialCodeAsync("CAT", true);
            // A null or empty code ends the create with BadRequest before any insert.
            if (string.IsNullOrEmpty(generatedCode))
                return Result<CategoryResponseModel>.BadRequestError("Invalid serial tracker code.");

            var item = request.Adapt<Category>();
            // Assigned after mapping, so whatever CateCode the request carried is replaced.
            item.CateCode = generatedCode;
            item.CreatedDate = _baseService.CurrentMyanmarDateTime;
            item.DelFg = false;

            await _context.Categories.AddAsync(item);
            await _context.SaveChangesAsync();
            await transaction.CommitAsync();

            return Result<CategoryResponseModel>.Success("{0} is created successfully.".Format("Category"));
        }
        catch (Exception)
        {
            // Any failure in the steps above is rolled back and then rethrown unchanged to the
            // caller.
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<Result<CategoryResponseModel>> UpdateCategoryAsync(CategoryRequestModel request)
    {
        // The clash check runs before the lookup, so an unknown id with a clashing name gets
        // DuplicateRecord rather than NotFound.
        if (await IsDuplicate(request))
            return Result<CategoryResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Category Name"));

        var item = await _context.Categories.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<CategoryResponseModel>.NotFoundError("{0} is not found.".Format("Category"));

        // Mapster copies every matching request property onto the tracked row, CateCode and
        // CreatedBy included, so the stored values become what the client sent.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.Categories.Update(item);
        await _context.SaveChangesAsync();

        return Result<CategoryResponseModel>.Success("{0} is updated successfully.".Format("Category"));
    }

    public async Task<Result<CategoryResponseModel>> DeleteCategoryAsync(int id)
    {
        var item = await _context.Categories.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<CategoryResponseModel>.NotFoundError("{0} is not found.".Format("Category"));

        // Soft delete: the row stays, every read above filters it out by DelFg, and a second
        // delete of the same id returns NotFound.
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.Categories.Update(item);
        await _context.SaveChangesAsync();

        return Result<CategoryResponseModel>.Success("{0} is deleted successfully.".Format("Category"));
    }

    /// <summary>
    /// Names clash, as raw materials do, when the English names match ignoring case and outer spaces
    /// or the Myanmar names match after trimming, among live categories other than this one.
    /// </summary>
    private async Task<bool> IsDuplicate(CategoryRequestModel requestModel)
    {
        var query = _context.Categories
            .Where(x => !x.DelFg && (x.CategoryNameEn.Trim().ToLower() == requestModel.CategoryNameEn.Trim().ToLower() || x.CategoryNameMm.Trim() == requestModel.CategoryNameMm.Trim()));

        // Create sends Id 0, so all live rows are compared, while update skips its own row. For
        // example, saving category 5 with its current names matches only row 5, which this filter
        // drops, so there is no clash.
        if (requestModel.Id > 0)
            query = query.Where(x => x.Id != requestModel.Id);

        return await query.AnyAsync();
    }

    /// <summary>
    /// Response property names handed to Search as the columns to match; dates and audit fields are
    /// not searched.
    /// </summary>
    private List<string> GetSearchableColumns() => new()
    {
        nameof(CategoryResponseModel.CateCode),
        nameof(CategoryResponseModel.CategoryNameEn),
        nameof(CategoryResponseModel.CategoryNameMm),
        nameof(CategoryResponseModel.Description),
        nameof(CategoryResponseModel.Remark)
    };

    /// <summary>
    /// Builds the projection the paginated list runs on; with includeDeleted true, soft-deleted
    /// rows appear with DelFg set.
    /// </summary>
    private IQueryable<CategoryResponseModel> GetQuery(bool includeDeleted = false)
    {
        var query = _context.Categories.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        return query.Select(x => new CategoryResponseModel
        {
            Id = x.Id,
            CateCode = x.CateCode,
            CategoryNameEn = x.CategoryNameEn,
            CategoryNameMm = x.CategoryNameMm,
            Description = x.Description,
            Remark = x.Remark,
            DelFg = x.DelFg,
            CreatedDate = x.CreatedDate,
            CreatedBy = x.CreatedBy ?? 0,
            ModifiedDate = x.ModifiedDate,
            ModifiedBy = x.ModifiedBy
        });
    }
}
