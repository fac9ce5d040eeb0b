// Stand-in for I2.Loc.Localize: shows its term's translation, parameters applied, in the Text or TextMeshPro text on its GameObject.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;

        public string Term { get { return mTerm; } set { SetTerm(value); } }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        void OnEnable() { OnLocalize(); }

        /// <summary>
        /// Only a UI Text, TextMeshProUGUI or TextMeshPro on the same GameObject gets the text, the
        /// first found of these three, whereas I2's Localize drives many more kinds of target.
        /// </summary>
        internal void OnLocalize()
        {
            if (!isActiveAndEnabled || string.IsNullOrEmpty(mTerm)) return;
            string translation = LocalizationManager.GetTermTranslation(mTerm);
            if (translation == null) return;
            translation = LocalizationManager.ApplyParams(translation);
            UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
            TMPro.TextMeshProUGUI uiPro = GetComponent<TMPro.TextMeshProUGUI>();
            TMPro.TextMeshPro pro = GetComponent<TMPro.TextMeshPro>();
            if (text != null) text.text = translation;
            else if (uiPro != null) uiPro.text = translation;
            else if (pro != null) pro.text = translation;
        }
    }
}
