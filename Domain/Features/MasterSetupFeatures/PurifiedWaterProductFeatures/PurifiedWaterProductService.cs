/*
 * Implements purified water product create, read, update and delete over AppDbContext using soft
 * deletes: rows stay in the table and DelFg marks them deleted. Every read filters deleted rows
 * out, except paging when IncludeDeleted is set. Create obtains a new code from the serial tracker
 * service inside a database transaction, checks it against live codes and stores the row with a
 * creation time from IBaseService. Update and delete load the live row by id, stamp ModifiedDate
 * and save. Paging builds a projected query and applies the shared Search, Sort and ToPageResponse
 * extensions driven by PageSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Database.AppDbContextModels;
using Domain.Features.SerialTrackerFeatures;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures
{
    public class PurifiedWaterProductService : IPurifiedWaterProductService
    {
        private readonly AppDbContext _context;
        private readonly IBaseService _baseService;
        private readonly ISerialTrackerService _serialTrackerService;

        public PurifiedWaterProductService(
            AppDbContext context,
            IBaseService baseService,
            ISerialTrackerService serialTrackerService)
        {
            _context = context;
            _baseService = baseService;
            _serialTrackerService = serialTrackerService;
        }

        public async Task<Result<List<PurifiedWaterProductResponseModel>>> GetAllProductsAsync()
        {
            try
            {
                // Entities are loaded first and then mapped with Mapster in memory, ordered by
                // ProductCode ascending.
                var productList = await _context.PurifiedWaterProducts
                    .Where(r => !r.DelFg)
                    .OrderBy(r => r.ProductCode)
                    .ToListAsync();

                var responseList = productList.Adapt<List<PurifiedWaterProductResponseModel>>();
                return Result<List<PurifiedWaterProductResponseModel>>.Success(responseList, "Success");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<Result<PagingResponse<PurifiedWaterProductResponseModel>>> GetPagination(PurifiedWaterProductListRequestModel request)
        {
            try
            {
                // The query is projected to the response model before Search and Sort run, so
                // those extensions work on response property names.
                var query = GetQuery(request.IncludeDeleted);
                var searchableColumns = GetSearchableColumns();

                // Search filters first, then Sort orders the results, and ToPageResponse applies
                // paging last; its value is what this method returns.
                query = query.Search(request.PageSetting, searchableColumns)
                             .Sort(request.PageSetting);

                var response = query.ToPageResponse(request.PageSetting);
                return response;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<Result<PurifiedWaterProductResponseModel>> GetProductByIdAsync(int id)
        {
            try
            {
                // DelFg is part of the filter, so a soft-deleted id gets the same not-found result
                // as an unknown one.
                var product = await _context.PurifiedWaterProducts
                    .Where(r => r.Id == id && !r.DelFg)
                    .FirstOrDefaultAsync();

                if (product == null)
                    return Result<PurifiedWaterProductResponseModel>.NotFoundError("{0} is not found.".Format("Purified Water Product"), null);

                return Result<PurifiedWaterProductResponseModel>.Success(product.Adapt<PurifiedWaterProductResponseModel>(), "Success");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a new Purified Water Product. Product Code is auto-generated from SerialTracker.
        /// </summary>
        public async Task<Result<PurifiedWaterProductResponseModel>> CreateProductAsync(PurifiedWaterProductRequestModel request)
        {
            // Early returns below skip CommitAsync, so the using declaration disposes the
            // transaction uncommitted and EF Core rolls it back. Exceptions roll it back
            // explicitly in the catch.
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // Step 1: Generate unique ProductCode from serial_tracker
                var generatedCode = await _serialTrackerService.GenerateSerialCodeAsync("WP", true);
                // A null or empty code stops the create with a bad-request result before anything
                // is written.
                if (string.IsNullOrEmpty(generatedCode))
                    return Result<PurifiedWaterProductResponseModel>.BadRequestError("Invalid serial tracker code.", null);

                // Override ProductCode with generated value
                request.ProductCode = generatedCode;

                // Step 2: Check duplicate
                if (await IsDuplicate(request))
                    return Result<PurifiedWaterProductResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Product Code"), null);

                // Step 3: Save
                var item = request.Adapt<PurifiedWaterProduct>();
                // The generated code is set again after Adapt so the stored code does not depend
                // on the mapping. CreatedBy and ModifiedBy come from the request, and DelFg is
                // forced to false.
                item.ProductCode = generatedCode;
                item.CreatedDate = _baseService.CurrentMyanmarDateTime;
                item.DelFg = false;

                // SaveChangesAsync must run before CommitAsync. The success result carries only a
                // message and no mapped product.
                await _context.PurifiedWaterProducts.AddAsync(item);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();

                return Result<PurifiedWaterProductResponseModel>.Success("{0} is created successfully.".Format("Purified Water Product"));
            }
            catch (Exception)
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        public async Task<Result<PurifiedWaterProductResponseModel>> UpdateProductAsync(PurifiedWaterProductRequestModel request)
        {
            try
            {
                // The duplicate check uses the request's ProductCode and excludes this Id, and it
                // runs before the row is loaded.
                if (await IsDuplicate(request))
                    return Result<PurifiedWaterProductResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Product Code"), null);

                var item = await _context.PurifiedWaterProducts
                    .Where(r => r.Id == request.Id && !r.DelFg)
                    .FirstOrDefaultAsync();

                if (item == null)
                    return Result<PurifiedWaterProductResponseModel>.NotFoundError("{0} is not found.".Format("Purified Water Product"), null);

                // Mapster copies every request field onto the tracked entity, so the generated
                // ProductCode and CreatedBy are put back from the stored row; ModifiedBy comes
                // from the client.
                var (productCode, createdBy) = (item.ProductCode, item.CreatedBy);
                request.Adapt(item);
                (item.ProductCode, item.CreatedBy) = (productCode, createdBy);
                // Entity fields that have no request counterpart, such as CreatedDate and DelFg,
                // keep their loaded values.
                item.ModifiedDate = _baseService.CurrentMyanmarDateTime;

                // The entity is already tracked, so Update marks every column modified rather than
                // only the changed ones.
                _context.PurifiedWaterProducts.Update(item);
                await _context.SaveChangesAsync();

                return Result<PurifiedWaterProductResponseModel>.Success("{0} is updated successfully.".Format("Purified Water Product"));
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<Result<PurifiedWaterProductResponseModel>> DeleteProductAsync(int id)
        {
            try
            {
                // Only a live row can be deleted; an already deleted id falls through to
                // not-found.
                var item = await _context.PurifiedWaterProducts
                    .Where(r => r.Id == id && !r.DelFg)
                    .FirstOrDefaultAsync();

                if (item == null)
                    return Result<PurifiedWaterProductResponseModel>.NotFoundError("{0} is not found.".Format("Purified Water Product"), null);

                // The row is kept in the table. DelFg becomes true and ModifiedDate is stamped,
                // while ModifiedBy is left unchanged.
                item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
                item.DelFg = true;

                _context.PurifiedWaterProducts.Update(item);
                await _context.SaveChangesAsync();

                return Result<PurifiedWaterProductResponseModel>.Success("{0} is deleted successfully.".Format("Purified Water Product"));
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<Result<List<ProductLookupResponseModel>>> GetProductDropdownListAsync()
        {
            try
            {
                // The Select is translated into the query, so only four columns are read.
                // DisplayText is computed from them whenever the model is read.
                var data = await _context.PurifiedWaterProducts
                    .Where(x => !x.DelFg)
                    .OrderBy(x => x.ProductCode)
                    .Select(x => new ProductLookupResponseModel
                    {
                        Id = x.Id,
                        ProductCode = x.ProductCode,
                        ProductNameEng = x.ProductNameEng,
                        ProductName = x.ProductName
                    })
                    .ToListAsync();

                return Result<List<ProductLookupResponseModel>>.Success(data, "Success");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private async Task<bool> IsDuplicate(PurifiedWaterProductRequestModel requestModel)
        {
            // Both sides are trimmed and lower-cased, so " a1 " matches a stored "A1".
            // Soft-deleted rows are ignored, so a deleted product's code can be used again.
            var query = _context.PurifiedWaterProducts
                .Where(x => !x.DelFg && x.ProductCode.Trim().ToLower() == requestModel.ProductCode.Trim().ToLower());

            // An Id above 0 means an update, so the record's own row is excluded. On create the Id
            // is 0 and every live row counts.
            if (requestModel.Id > 0)
            {
                query = query.Where(x => x.Id != requestModel.Id);
            }

            return await query.AnyAsync();
        }

        /// <summary>
        /// These names must match properties of the projected response model, because Search runs
        /// after GetQuery's projection.
        /// </summary>
        private List<string> GetSearchableColumns()
        {
            return new List<string>
            {
                nameof(PurifiedWaterProductResponseModel.ProductCode),
                nameof(PurifiedWaterProductResponseModel.ProductNameEng),
                nameof(PurifiedWaterProductResponseModel.ProductName),
                nameof(PurifiedWaterProductResponseModel.ProductType),
                nameof(PurifiedWaterProductResponseModel.Unit),
                nameof(PurifiedWaterProductResponseModel.Remark)
            };
        }

        private IQueryable<PurifiedWaterProductResponseModel> GetQuery(bool includeDeleted = false)
        {
            var query = _context.PurifiedWaterProducts.AsQueryable();

            // With includeDeleted set, deleted rows are returned too, and DelFg in the projection
            // lets callers tell them apart.
            if (!includeDeleted)
            {
                query = query.Where(x => !x.DelFg);
            }

            // This projection becomes part of the database query. A null stored CreatedBy becomes
            // 0 because the response property is not nullable.
            return query.Select(x => new PurifiedWaterProductResponseModel
            {
                Id = x.Id,
                ProductCode = x.ProductCode,
                ProductNameEng = x.ProductNameEng,
                ProductName = x.ProductName,
                ProductType = x.ProductType,
                Unit = x.Unit,
                Remark = x.Remark,
                DelFg = x.DelFg,
                CreatedDate = x.CreatedDate,
                CreatedBy = x.CreatedBy ?? 0,
                ModifiedDate = x.ModifiedDate,
                ModifiedBy = x.ModifiedBy
            });
        }
    }
}
