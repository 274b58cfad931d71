/*
 * Generic response envelope that echoes RequestId with a code, a message and a typed Response
 * payload, and implements IBaseResponse.
 */
namespace JalriTia.Domain.Dtos
{
    public class BaseResponseDto<T> : IBaseResponse where T: class
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public string RequestId { get; set; }

        public T Response { get; set; }


    }
}
