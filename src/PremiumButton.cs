/*
 * Re-reads GameData.instance.isPremium whenever the object is enabled and whenever GameData raises
 * OnBecamePremium; the handler is unsubscribed on destroy.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PremiumButton : MonoBehaviour
{

    void Awake ()
    {
		GameData.OnBecamePremium += CheckPremium;
    }

    void OnDestroy ()
    {
        GameData.OnBecamePremium -= CheckPremium;
	}

    void OnEnable ()
    {
        CheckPremium ();
    }

    void CheckPremium ()
    {
		var _premium = GameData.instance.isPremium;
    }
}
