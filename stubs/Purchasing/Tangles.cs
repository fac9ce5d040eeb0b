// Stand-in for the project-generated IAP key classes GooglePlayTangle and AppleTangle: no store keys are configured, so their data is empty.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
