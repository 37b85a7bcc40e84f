/*
 * Declares the category operations the controller calls. Each returns a Result carrying either
 * data or a message with a not-found, duplicate or bad-request outcome.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.CategoryFeatures;

public interface ICategoryService
{
    Task<Result<List<CategoryResponseModel>>> GetAllCategoriesAsync();
    Task<Result<PagingResponse<CategoryResponseModel>>> GetPagination(CategoryListRequestModel request);
    Task<Result<CategoryResponseModel>> GetCategoryByIdAsync(int id);
    Task<Result<CategoryResponseModel>> CreateCategoryAsync(CategoryRequestModel request);
    Task<Result<CategoryResponseModel>> UpdateCategoryAsync(CategoryRequestModel request);
    Task<Result<CategoryResponseModel>> DeleteCategoryAsync(int id);
}
