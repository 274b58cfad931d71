/*
 * Response codes paired with their messages for replies: "00" success, "01" failure, "02" timeout,
 * "03" wrong file format, and "04" expired session.
 */
namespace JalriTia.Domain.Constants;

public static class GeneralResponse
{
    public const string sucessCode = "00";
    public const string sucessMessage = "sucessfull";

    public const string failureCode = "01";
    public const string failureMessage = "Process failed";

    public const string timeoutCode = "02";
    public const string timeoutMessage = "Service Timedout";

    public const string wrongFileFormatCode = "03";
    public const string wrongFileFormatCodeMessage = "Service Timedout";

    public const string sessionExpiredCode = "04";
    public const string sessionExpiredMessage = "Your session has expired — please sign in again";
}
