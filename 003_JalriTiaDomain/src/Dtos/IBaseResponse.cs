/*
 * Envelope fields every response carries: code, message and request id.
 */
namespace JalriTia.Domain.Dtos
{
    public interface IBaseResponse
    {
        string ResponseCode { get; set; }
        string ResponseMessage { get; set; }

        string RequestId { get; set; }
    }
}
