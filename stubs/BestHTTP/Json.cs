// Stand-in for BestHTTP's JSON namespace (BestHTTP.JSON): a game file imports it and uses none of it, so the class is empty.
namespace BestHTTP.JSON
{
    public static class Json
    {
    }
}
