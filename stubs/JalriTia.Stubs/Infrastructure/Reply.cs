/*
 * Part of the backend API stand-in: the BaseResponseDto<T> envelope every JSON reply of the real
 * backend carries, with the codes of GeneralResponse ("00" success, "01" failure, "04" session
 * expired). Business failures are 200 or 4xx with the envelope, never 5xx: the client retries 5xx.
 * JSON goes out with the web defaults (camelCase names, enums as numbers), which is what
 * JalriTiaApiClient reads.
 */
using JalriTia.Domain.Constants;
using JalriTia.Domain.Dtos;

namespace JalriTia.Stubs;

public static class Reply
{
    public static IResult Ok<T>(T payload, string message = GeneralResponse.sucessMessage) where T : class
        => Envelope(GeneralResponse.sucessCode, message, payload, StatusCodes.Status200OK);

    /// <summary>A refused request: "01" (or the code given) with the message the app shows.</summary>
    public static IResult Fail(string message, int status = StatusCodes.Status400BadRequest, string code = GeneralResponse.failureCode)
        => Envelope<object>(code, message, null, status);

    /// <summary>Missing, expired or revoked token; the client turns any 401 into "04" without reading the body.</summary>
    public static IResult Unauthorized()
        => Envelope<object>(GeneralResponse.sessionExpiredCode, GeneralResponse.sessionExpiredMessage, null, StatusCodes.Status401Unauthorized);

    private static IResult Envelope<T>(string code, string message, T? payload, int status) where T : class
        => Results.Json(new BaseResponseDto<T>
        {
            ResponseCode = code,
            ResponseMessage = message,
            RequestId = Guid.NewGuid().ToString("N"),
            Response = payload!,
        }, statusCode: status);
}
