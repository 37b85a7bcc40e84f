/*
 * Declares the exchange-rate operations the controller calls. Each returns a Result carrying
 * either data or a message with a not-found outcome, and the write operations return only the
 * message.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;

public interface IExchangeRateService
{
    Task<Result<List<ExchangeRateResponseModel>>> GetAllExchangeRatesAsync();
    Task<Result<PagingResponse<ExchangeRateResponseModel>>> GetPagination(ExchangeRateListRequestModel request);
    Task<Result<ExchangeRateResponseModel>> GetExchangeRateByIdAsync(int id);
    Task<Result<ExchangeRateResponseModel>> CreateExchangeRateAsync(ExchangeRateRequestModel request);
    Task<Result<ExchangeRateResponseModel>> UpdateExchangeRateAsync(ExchangeRateRequestModel request);
    Task<Result<ExchangeRateResponseModel>> DeleteExchangeRateAsync(int id);
}
