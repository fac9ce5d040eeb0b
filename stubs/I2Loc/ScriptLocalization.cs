// Stand-in for the ScriptLocalization class that I2 Localization generates in a project: one property per term the code reads.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term) { return LocalizationManager.GetTranslation(Term); }

        public static string disconnect { get { return LocalizationManager.GetTranslation("disconnect"); } }
        public static string connexion { get { return LocalizationManager.GetTranslation("connexion"); } }
        public static string Congratulations { get { return LocalizationManager.GetTranslation("Congratulations"); } }
        public static string IAP_Success { get { return LocalizationManager.GetTranslation("IAP_Success"); } }
        public static string IAP_Error { get { return LocalizationManager.GetTranslation("IAP_Error"); } }
        public static string Oops { get { return LocalizationManager.GetTranslation("Oops"); } }
        public static string free { get { return LocalizationManager.GetTranslation("free"); } }
        public static string coming_soon { get { return LocalizationManager.GetTranslation("coming_soon"); } }
        public static string UnlockStage_message { get { return LocalizationManager.GetTranslation("UnlockStage_message"); } }
        public static string UnlockStage_Success { get { return LocalizationManager.GetTranslation("UnlockStage_Success"); } }
        public static string WorldUnlockRequest { get { return LocalizationManager.GetTranslation("WorldUnlockRequest"); } }
        public static string WorldUnlockResponse { get { return LocalizationManager.GetTranslation("WorldUnlockResponse"); } }
        public static string LifeResponse { get { return LocalizationManager.GetTranslation("LifeResponse"); } }
        public static string PromoCodeSuccess { get { return LocalizationManager.GetTranslation("PromoCodeSuccess"); } }
        public static string PromoCodeNotFound { get { return LocalizationManager.GetTranslation("PromoCodeNotFound"); } }
        public static string PromoCodeAlreadyRedeemed { get { return LocalizationManager.GetTranslation("PromoCodeAlreadyRedeemed"); } }
        public static string ShareScore_Subtitle { get { return LocalizationManager.GetTranslation("ShareScore_Subtitle"); } }
        public static string ShareScore_Desc { get { return LocalizationManager.GetTranslation("ShareScore_Desc"); } }
        public static string message_not_sent { get { return LocalizationManager.GetTranslation("message_not_sent"); } }
        public static string message_sent { get { return LocalizationManager.GetTranslation("message_sent"); } }
        public static string thankyou { get { return LocalizationManager.GetTranslation("thankyou"); } }
    }
}
