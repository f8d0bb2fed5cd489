namespace Galvelin.Shared.Models
{
    public enum SuccessResponseCodes
    {
        Success = 1,
        OTPSentSuccess
    }

    public enum ErrorResponseCodes
    {
        BadData = 1,
        OTPRequired,
        InvalidOTP,
        CreateAccount
    }

    public enum EntityTypes
    {
        Customer = 1
    }

    public class SuccessResponse
    {
        public SuccessResponse(SuccessResponseCodes code, string message = "")
        {
            Code = code;
            Message = message;
        }

        public SuccessResponseCodes Code { get; set; }
        public string Message { get; set; }
    }

    public class ErrorResponse
    {
        public ErrorResponse(ErrorResponseCodes code, string message = "")
        {
            Code = code;
            Message = message;
        }

        public ErrorResponseCodes Code { get; set; }
        public string Message { get; set; }
    }

    public class StringModel
    {
        public string Data { get; set; }
    }

    public class IntModel
    {
        public int Data { get; set; }
    }

    public class FileUploadModel
    {
        public string FileName { get; set; }
        /// <summary>The file's bytes in base64.</summary>
        public string File { get; set; }
    }
}
