// Stand-in for I2.Loc.ILocalizationParamsManager: gives the value of a {[PARAM]} found in a localized text.
namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
