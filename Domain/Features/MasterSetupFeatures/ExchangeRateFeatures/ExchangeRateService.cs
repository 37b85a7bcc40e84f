/*
 * Reads and writes exchange rates through AppDbContext and reports every outcome as a Result. The
 * full list maps loaded entities with Mapster, while the paginated list projects a query that
 * shared extensions search, sort and page. Unlike the category and position services, create and
 * update run no clash check and open no transaction.
 */
using Database.AppDbContextModels;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;

/// <summary>
/// Deletes are soft (DelFg).
/// </summary>
public class ExchangeRateService : IExchangeRateService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public ExchangeRateService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    public async Task<Result<List<ExchangeRateResponseModel>>> GetAllExchangeRatesAsync()
    {
        // Returns live rates only, newest StartDate first; with none stored, the result is an
        // empty list.
        var rates = await _context.ExchangeRates
            .Where(x => !x.DelFg)
            .OrderByDescending(x => x.StartDate)
            .ToListAsync();

        return Result<List<ExchangeRateResponseModel>>.Success(rates.Adapt<List<ExchangeRateResponseModel>>(), "Success");
    }

    public async Task<Result<PagingResponse<ExchangeRateResponseModel>>> GetPagination(ExchangeRateListRequestModel request)
    {
        // Only picks the base query and the searchable columns; Search, Sort and ToPageResponse
        // apply the keyword, order and page from PageSetting.
        var query = GetQuery(request.IncludeDeleted)
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting);

        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<ExchangeRateResponseModel>> GetExchangeRateByIdAsync(int id)
    {
        // A soft-deleted id is treated as missing and yields NotFound.
        var rate = await _context.ExchangeRates.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (rate == null)
            return Result<ExchangeRateResponseModel>.NotFoundError("{0} is not found.".Format("Exchange Rate"));

        return Result<ExchangeRateResponseModel>.Success(rate.Adapt<ExchangeRateResponseModel>(), "Success");
    }

    public async Task<Result<ExchangeRateResponseModel>> CreateExchangeRateAsync(ExchangeRateRequestModel request)
    {
        // The request is inserted as mapped, so two rates for the same currency pair with
        // overlapping dates can both be stored.
        var item = request.Adapt<ExchangeRate>();
        item.CreatedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = false;

        await _context.ExchangeRates.AddAsync(item);
        await _context.SaveChangesAsync();

        return Result<ExchangeRateResponseModel>.Success("{0} is created successfully.".Format("Exchange Rate"));
    }

    public async Task<Result<ExchangeRateResponseModel>> UpdateExchangeRateAsync(ExchangeRateRequestModel request)
    {
        // An unknown or soft-deleted id ends the update with NotFound before any change.
        var item = await _context.ExchangeRates.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<ExchangeRateResponseModel>.NotFoundError("{0} is not found.".Format("Exchange Rate"));

        // Mapster copies every matching request property onto the tracked row, CreatedBy included,
        // before the modified date is stamped.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.ExchangeRates.Update(item);
        await _context.SaveChangesAsync();

        return Result<ExchangeRateResponseModel>.Success("{0} is updated successfully.".Format("Exchange Rate"));
    }

    public async Task<Result<ExchangeRateResponseModel>> DeleteExchangeRateAsync(int id)
    {
        var item = await _context.ExchangeRates.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<ExchangeRateResponseModel>.NotFoundError("{0} is not found.".Format("Exchange Rate"));

        // Soft delete: the row stays, reads skip it by DelFg, and deleting it again returns
        // NotFound.
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.ExchangeRates.Update(item);
        await _context.SaveChangesAsync();

        return Result<ExchangeRateResponseModel>.Success("{0} is deleted successfully.".Format("Exchange Rate"));
    }

    /// <summary>
    /// Only the text columns are searchable; Rate and the dates are not passed to Search.
    /// </summary>
    private List<string> GetSearchableColumns() => new()
    {
        nameof(ExchangeRateResponseModel.FromCurrency),
        nameof(ExchangeRateResponseModel.ToCurrency),
        nameof(ExchangeRateResponseModel.Remark)
    };

    private IQueryable<ExchangeRateResponseModel> GetQuery(bool includeDeleted = false)
    {
        var query = _context.ExchangeRates.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        // With includeDeleted true, soft-deleted rates appear with DelFg set, and a stored null
        // creator becomes 0.
        return query.Select(x => new ExchangeRateResponseModel
        {
            Id = x.Id,
            FromCurrency = x.FromCurrency,
            ToCurrency = x.ToCurrency,
            Rate = x.Rate,
            StartDate = x.StartDate,
            EndDate = x.EndDate,
            Remark = x.Remark,
            DelFg = x.DelFg,
            CreatedDate = x.CreatedDate,
            CreatedBy = x.CreatedBy ?? 0,
            ModifiedDate = x.ModifiedDate,
            ModifiedBy = x.ModifiedBy
        });
    }
}
