// Stand-in for the PlayFab client SDK's error type and codes (only the codes the game or the stand-in backend uses).
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        ConnectionError,
        ServiceUnavailable,
        InvalidParams,
        NotAuthenticated,
        NotAuthorized,
        AccountNotFound,
        AccountAlreadyLinked,
        LinkedAccountAlreadyClaimed,
        FacebookAPIError,
        NameNotAvailable,
        ItemNotFound,
        WrongVirtualCurrency,
        WrongPrice,
        InsufficientFunds,
        NoRemainingUses,
        CouponCodeNotFound,
        CouponAlreadyRedeemed,
        InvalidSharedGroupId
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        internal string ApiEndpoint;

        public string GenerateErrorReport()
        {
            return ApiEndpoint + ": " + ErrorMessage;
        }
    }
}
