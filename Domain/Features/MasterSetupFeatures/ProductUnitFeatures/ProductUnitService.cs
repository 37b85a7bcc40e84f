/*
 * Serves product-unit master data over AppDbContext. Reads leave out units with DelFg set, and
 * create takes a fresh UnitCode from the serial tracker inside a database transaction. Update and
 * delete load the live row, change it and save it. IsDuplicate keeps codes unique among live
 * units: create runs it against the generated code and update against the code the client sends.
 * Audit dates come from the base service's CurrentMyanmarDateTime, and every outcome is a Result.
 */
using Database.AppDbContextModels;
using Domain.Features.SerialTrackerFeatures;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.MasterSetupFeatures.ProductUnitFeatures;

/// <summary>
/// Deletes are soft: DelFg marks a unit as retired, and every read but paging with IncludeDeleted
/// leaves those rows out.
/// </summary>
public class ProductUnitService : IProductUnitService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;
    private readonly ISerialTrackerService _serialTrackerService;

    public ProductUnitService(
        AppDbContext context,
        IBaseService baseService,
        ISerialTrackerService serialTrackerService)
    {
        _context = context;
        _baseService = baseService;
        _serialTrackerService = serialTrackerService;
    }

    public async Task<Result<List<ProductUnitResponseModel>>> GetAllUnitsAsync()
    {
        var units = await _context.ProductUnits
            .Where(x => !x.DelFg)
            .OrderBy(x => x.UnitCode)
            .ToListAsync();

        return Result<List<ProductUnitResponseModel>>.Success(units.Adapt<List<ProductUnitResponseModel>>(), "Success");
    }

    public async Task<Result<PagingResponse<ProductUnitResponseModel>>> GetPagination(ProductUnitListRequestModel request)
    {
        var query = GetQuery(request.IncludeDeleted)
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting);

        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<ProductUnitResponseModel>> GetUnitByIdAsync(int id)
    {
        var unit = await _context.ProductUnits.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (unit == null)
            return Result<ProductUnitResponseModel>.NotFoundError("{0} is not found.".Format("Product Unit"));

        return Result<ProductUnitResponseModel>.Success(unit.Adapt<ProductUnitResponseModel>(), "Success");
    }

    /// <summary>
    /// UnitCode is generated from the serial tracker, whatever the client sent.
    /// </summary>
    public async Task<Result<ProductUnitResponseModel>> CreateUnitAsync(ProductUnitRequestModel request)
    {
        // The transaction is disposed when the method ends. Any return before CommitAsync, such as
        // the empty-code or duplicate exits, leaves it uncommitted, and disposing an uncommitted
        // transaction rolls it back.
        using var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            // A null or empty code stops creation with a bad-request error before any entity is
            // added.
            var generatedCode = await _serialTrackerService.GenerateSerialCodeAsync("PU", true);
            if (string.IsNullOrEmpty(generatedCode))
                return Result<ProductUnitResponseModel>.BadRequestError("Invalid serial tracker code.");

            // The generated code is written into the request so that IsDuplicate checks it rather
            // than the client's code. The Id is normally 0 here, so no row is excluded.
            request.UnitCode = generatedCode;
            if (await IsDuplicate(request))
                return Result<ProductUnitResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Unit Code"));

            // Mapster builds the entity from the request. UnitCode, CreatedDate and DelFg are then
            // assigned directly, so those three never depend on the mapping.
            var item = request.Adapt<ProductUnit>();
            item.UnitCode = generatedCode;
            item.CreatedDate = _baseService.CurrentMyanmarDateTime;
            item.DelFg = false;

            await _context.ProductUnits.AddAsync(item);
            await _context.SaveChangesAsync();
            // Commit happens only after SaveChangesAsync succeeds. An exception anywhere in the
            // try block rolls back and is rethrown with its stack intact.
            await transaction.CommitAsync();

            return Result<ProductUnitResponseModel>.Success("{0} is created successfully.".Format("Product Unit"));
        }
        catch (Exception)
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<Result<ProductUnitResponseModel>> UpdateUnitAsync(ProductUnitRequestModel request)
    {
        // Checked before the lookup, so a clashing code reports a duplicate even when the Id
        // matches no live unit.
        if (await IsDuplicate(request))
            return Result<ProductUnitResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Unit Code"));

        var item = await _context.ProductUnits.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<ProductUnitResponseModel>.NotFoundError("{0} is not found.".Format("Product Unit"));

        // Copies the request onto the tracked row, UnitCode included, so an update can change the
        // code once IsDuplicate has passed.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.ProductUnits.Update(item);
        await _context.SaveChangesAsync();

        return Result<ProductUnitResponseModel>.Success("{0} is updated successfully.".Format("Product Unit"));
    }

    public async Task<Result<ProductUnitResponseModel>> DeleteUnitAsync(int id)
    {
        // Only live units are found, so a second delete returns not found. The row is kept, and
        // only DelFg and ModifiedDate change.
        var item = await _context.ProductUnits.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<ProductUnitResponseModel>.NotFoundError("{0} is not found.".Format("Product Unit"));

        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.ProductUnits.Update(item);
        await _context.SaveChangesAsync();

        return Result<ProductUnitResponseModel>.Success("{0} is deleted successfully.".Format("Product Unit"));
    }

    public async Task<Result<List<UnitLookupResponseModel>>> GetUnitLookupAsync()
    {
        var data = await _context.ProductUnits
            .Where(x => !x.DelFg)
            .OrderBy(x => x.UnitCode)
            .Select(x => new UnitLookupResponseModel
            {
                Id = x.Id,
                UnitCode = x.UnitCode,
                UnitNameEng = x.UnitNameEng,
                UnitName = x.UnitName,
                Symbol = x.Symbol
            })
            .ToListAsync();

        return Result<List<UnitLookupResponseModel>>.Success(data, "Success");
    }

    /// <summary>
    /// Matches the code ignoring case and outer spaces among live units other than this one.
    /// </summary>
    private async Task<bool> IsDuplicate(ProductUnitRequestModel requestModel)
    {
        // Example: a stored " kg " and a requested "KG" both become "kg" and clash. Trim and
        // ToLower run on the column inside the query, so the comparison happens in the database.
        var query = _context.ProductUnits
            .Where(x => !x.DelFg && x.UnitCode.Trim().ToLower() == requestModel.UnitCode.Trim().ToLower());

        // On update the unit's own row is excluded, so saving unit 5 with its existing code
        // passes.
        if (requestModel.Id > 0)
            query = query.Where(x => x.Id != requestModel.Id);

        return await query.AnyAsync();
    }

    private List<string> GetSearchableColumns() => new()
    {
        nameof(ProductUnitResponseModel.UnitCode),
        nameof(ProductUnitResponseModel.UnitNameEng),
        nameof(ProductUnitResponseModel.UnitName),
        nameof(ProductUnitResponseModel.Symbol),
        nameof(ProductUnitResponseModel.Description),
        nameof(ProductUnitResponseModel.Remark)
    };

    private IQueryable<ProductUnitResponseModel> GetQuery(bool includeDeleted = false)
    {
        // With includeDeleted set to true the DelFg filter is skipped, so paging can show retired
        // units. A null CreatedBy projects as 0.
        var query = _context.ProductUnits.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        return query.Select(x => new ProductUnitResponseModel
        {
            Id = x.Id,
            UnitCode = x.UnitCode,
            UnitNameEng = x.UnitNameEng,
            UnitName = x.UnitName,
            Symbol = x.Symbol,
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
