/*
 * Maps the category POST routes onto ICategoryService and turns each Result into an HTTP response
 * through the base controller's Execute. Every action declares an untyped body, but input is read
 * through GetData, so the bound request argument is not used directly.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.CategoryFeatures;

public class CategoryController : BaseController
{
    private readonly ICategoryService _categoryService;

    public CategoryController(
        IOptionsMonitor<CustomSettingModel> setting,
        ICategoryService categoryService) : base(setting)
    {
        _categoryService = categoryService;
    }

    [HttpPost("create")]
    public async Task<IActionResult> CreateCategoryAsync([FromBody] object? request)
    {
        // The same request model serves create and update; the service, not the controller,
        // applies the name and existence checks.
        var data = GetData<CategoryRequestModel>();
        var result = await _categoryService.CreateCategoryAsync(data);
        return Execute(result);
    }

    [HttpPost("update")]
    public async Task<IActionResult> UpdateCategoryAsync([FromBody] object? request)
    {
        var data = GetData<CategoryRequestModel>();
        var result = await _categoryService.UpdateCategoryAsync(data);
        return Execute(result);
    }

    [HttpPost("getById")]
    public async Task<IActionResult> GetCategoryByIdAsync([FromBody] object? request)
    {
        // GetData yields only the numeric category id here.
        var data = GetData<int>();
        var result = await _categoryService.GetCategoryByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("getAll")]
    public async Task<IActionResult> GetAllCategoriesAsync([FromBody] object? request)
    {
        // Takes no input; every live category comes back, ordered by code.
        var result = await _categoryService.GetAllCategoriesAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllCategoriesPaginatedAsync([FromBody] object? request)
    {
        // The list model supplies the paging settings and whether soft-deleted rows are included.
        var data = GetData<CategoryListRequestModel>();
        var result = await _categoryService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("delete")]
    public async Task<IActionResult> DeleteCategoryAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _categoryService.DeleteCategoryAsync(data);
        return Execute(result);
    }
}
