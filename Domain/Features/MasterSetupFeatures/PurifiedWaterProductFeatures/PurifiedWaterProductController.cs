/*
 * Exposes purified water product operations as POST endpoints, and each one passes straight
 * through to IPurifiedWaterProductService. No action reads its bound body parameter; each instead
 * takes its payload from BaseController.GetData<T>() and hands the service's Result to Execute to
 * build the HTTP response. Create, Update and getAllPaginated expect model payloads, GetById and
 * Delete expect a bare integer id, and GetAll and lookup read no payload.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures
{
    public class PurifiedWaterProductController : BaseController
    {
        private readonly IPurifiedWaterProductService _productService;

        /// <summary>
        /// The settings monitor goes only to the base constructor, so the product service is the
        /// controller's own sole dependency.
        /// </summary>
        public PurifiedWaterProductController(
            IOptionsMonitor<CustomSettingModel> setting,
            IPurifiedWaterProductService productService) : base(setting)
        {
            _productService = productService;
        }

        [HttpPost("Create")]
        public async Task<IActionResult> CreateProductAsync([FromBody] object? request)
        {
            var data = GetData<PurifiedWaterProductRequestModel>();
            var result = await _productService.CreateProductAsync(data);
            return Execute(result);
        }

        [HttpPost("Update")]
        public async Task<IActionResult> UpdateProductAsync([FromBody] object? request)
        {
            var data = GetData<PurifiedWaterProductRequestModel>();
            var result = await _productService.UpdateProductAsync(data);
            return Execute(result);
        }

        [HttpPost("GetById")]
        public async Task<IActionResult> GetProductByIdAsync([FromBody] object? request)
        {
            // The payload is a single integer id. The service treats a soft-deleted id the same as
            // an unknown one and returns not-found.
            var data = GetData<int>();
            var result = await _productService.GetProductByIdAsync(data);
            return Execute(result);
        }

        [HttpPost("GetAll")]
        public async Task<IActionResult> GetAllProductsAsync([FromBody] object? request)
        {
            var result = await _productService.GetAllProductsAsync();
            return Execute(result);
        }

        [HttpPost("getAllPaginated")]
        public async Task<IActionResult> GetAllProductsPaginatedAsync([FromBody] object request)
        {
            var data = GetData<PurifiedWaterProductListRequestModel>();
            var result = await _productService.GetPagination(data);
            return Execute(result);
        }

        [HttpPost("Delete")]
        public async Task<IActionResult> DeleteProductAsync([FromBody] object? request)
        {
            // The service performs a soft delete by setting DelFg. A second delete of the same id
            // finds no live row and reports not-found.
            var data = GetData<int>();
            var result = await _productService.DeleteProductAsync(data);
            return Execute(result);
        }

        [HttpPost("lookup")]
        public async Task<IActionResult> GetProductLookupAsync([FromBody] object? request)
        {
            // The service returns products that are not soft-deleted, ordered by ProductCode and
            // projected to id, code and both names.
            var result = await _productService.GetProductDropdownListAsync();
            return Execute(result);
        }
    }
}
