/*
 * Serves pricing-term master data. Reads go through one projected query that joins each term to
 * its purified water product and its product unit. Writes load or build a PricingTerm entity,
 * stamp it with the base service's CurrentMyanmarDateTime and save it through the shared
 * AppDbContext. Create and update first call IsDuplicate, so only one live term exists per
 * product, unit and effective date. Every outcome, including not-found and duplicate, comes back
 * as a Result rather than an exception.
 */
using Database.AppDbContextModels;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.MasterSetupFeatures.PricingTermFeatures;

/// <summary>
/// Deletes are soft: DelFg marks a pricing term as retired, and every read but paging with
/// IncludeDeleted leaves those rows out.
/// </summary>
public class PricingTermService : IPricingTermService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public PricingTermService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    public async Task<Result<List<PricingTermResponseModel>>> GetAllPricingTermsAsync()
    {
        // Ordering runs on the projected model, so terms sort by the joined product code and then
        // by effective date within one product. The query already yields the response shape, so no
        // mapping step follows.
        var items = await GetQuery()
            .OrderBy(x => x.ProductCode)
            .ThenBy(x => x.EffectiveDate)
            .ToListAsync();

        return Result<List<PricingTermResponseModel>>.Success(items, "Success");
    }

    public async Task<Result<PagingResponse<PricingTermResponseModel>>> GetPagination(PricingTermListRequestModel request)
    {
        // Search and sort apply to the projected query, which is why the joined ProductCode,
        // ProductName and UnitName can be searched. IncludeDeleted set to true drops the DelFg
        // filter, so retired terms are listed too.
        var query = GetQuery(request.IncludeDeleted)
            .Search(request.PageSetting, GetSearchableColumns())
            .Sort(request.PageSetting);

        return query.ToPageResponse(request.PageSetting);
    }

    public async Task<Result<PricingTermResponseModel>> GetPricingTermByIdAsync(int id)
    {
        // Filters on DelFg as well as Id, so a retired term reads as not found, the same as an id
        // that never existed.
        var item = await _context.PricingTerms.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<PricingTermResponseModel>.NotFoundError("{0} is not found.".Format("Pricing Term"));

        return Result<PricingTermResponseModel>.Success(item.Adapt<PricingTermResponseModel>(), "Success");
    }

    public async Task<Result<PricingTermResponseModel>> CreatePricingTermAsync(PricingTermRequestModel request)
    {
        if (await IsDuplicate(request))
            return Result<PricingTermResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Pricing Term"));

        // Mapster builds the entity from the request. CreatedDate and DelFg are assigned after the
        // mapping, so those values always come from this method.
        var item = request.Adapt<PricingTerm>();
        item.CreatedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = false;

        await _context.PricingTerms.AddAsync(item);
        await _context.SaveChangesAsync();

        return Result<PricingTermResponseModel>.Success("{0} is created successfully.".Format("Pricing Term"));
    }

    public async Task<Result<PricingTermResponseModel>> UpdatePricingTermAsync(PricingTermRequestModel request)
    {
        // The duplicate check runs before the lookup, so a clashing request reports a duplicate
        // even when its Id matches no live term.
        if (await IsDuplicate(request))
            return Result<PricingTermResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Pricing Term"));

        var item = await _context.PricingTerms.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<PricingTermResponseModel>.NotFoundError("{0} is not found.".Format("Pricing Term"));

        // Copies the request onto the tracked entity in place, so ProductId, UnitId and
        // EffectiveDate all take the request's values.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

        _context.PricingTerms.Update(item);
        await _context.SaveChangesAsync();

        return Result<PricingTermResponseModel>.Success("{0} is updated successfully.".Format("Pricing Term"));
    }

    public async Task<Result<PricingTermResponseModel>> DeletePricingTermAsync(int id)
    {
        // Only live terms are found, so a second delete of the same id returns not found and
        // leaves ModifiedDate as it was.
        var item = await _context.PricingTerms.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<PricingTermResponseModel>.NotFoundError("{0} is not found.".Format("Pricing Term"));

        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;

        _context.PricingTerms.Update(item);
        await _context.SaveChangesAsync();

        return Result<PricingTermResponseModel>.Success("{0} is deleted successfully.".Format("Pricing Term"));
    }

    /// <summary>
    /// A live term other than this one for the same product, unit and effective date.
    /// </summary>
    private async Task<bool> IsDuplicate(PricingTermRequestModel requestModel)
    {
        // Example: with a live term for product 3, unit 2 on some effective date, a request with
        // those same three values is a duplicate. A request that differs only in the unit is not.
        // Effective dates must be equal.
        var query = _context.PricingTerms
            .Where(x => !x.DelFg && x.ProductId == requestModel.ProductId && x.UnitId == requestModel.UnitId
                && x.EffectiveDate == requestModel.EffectiveDate);

        // On update the term's own row is excluded, so saving term 7 unchanged does not clash with
        // itself. On create the Id is 0 and this filter is skipped.
        if (requestModel.Id > 0)
            query = query.Where(x => x.Id != requestModel.Id);

        return await query.AnyAsync();
    }

    private List<string> GetSearchableColumns() => new()
    {
        nameof(PricingTermResponseModel.ProductCode),
        nameof(PricingTermResponseModel.ProductName),
        nameof(PricingTermResponseModel.UnitName),
        nameof(PricingTermResponseModel.Remark)
    };

    /// <summary>
    /// Left joins the product and the unit as raw materials join their unit, so a term whose product
    /// or unit is gone still appears, with null names.
    /// </summary>
    private IQueryable<PricingTermResponseModel> GetQuery(bool includeDeleted = false)
    {
        var query = _context.PricingTerms.AsQueryable();
        if (!includeDeleted)
            query = query.Where(x => !x.DelFg);

        // GroupJoin followed by SelectMany over DefaultIfEmpty is the LINQ left-join pattern,
        // which EF Core translates to LEFT JOIN. It is applied twice, first for the product and
        // then for the unit. A null CreatedBy projects as 0.
        return query
            .GroupJoin(_context.PurifiedWaterProducts, pt => pt.ProductId, p => p.Id, (pt, products) => new { pt, products })
            .SelectMany(x => x.products.DefaultIfEmpty(), (x, p) => new { x.pt, p })
            .GroupJoin(_context.ProductUnits, x => x.pt.UnitId, u => u.Id, (x, units) => new { x.pt, x.p, units })
            .SelectMany(x => x.units.DefaultIfEmpty(), (x, u) => new PricingTermResponseModel
            {
                Id = x.pt.Id,
                ProductId = x.pt.ProductId,
                ProductCode = x.p != null ? x.p.ProductCode : null,
                ProductName = x.p != null ? x.p.ProductName : null,
                UnitId = x.pt.UnitId,
                UnitName = u != null ? u.UnitName : null,
                BasePrice = x.pt.BasePrice,
                RetailPrice = x.pt.RetailPrice,
                WholesalePrice = x.pt.WholesalePrice,
                DistributorPrice = x.pt.DistributorPrice,
                EffectiveDate = x.pt.EffectiveDate,
                Remark = x.pt.Remark,
                DelFg = x.pt.DelFg,
                CreatedDate = x.pt.CreatedDate,
                CreatedBy = x.pt.CreatedBy ?? 0,
                ModifiedDate = x.pt.ModifiedDate,
                ModifiedBy = x.pt.ModifiedBy
            });
    }
}
