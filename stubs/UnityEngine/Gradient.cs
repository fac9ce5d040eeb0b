// Stand-in for UnityEngine.Gradient (colour and alpha keys blended linearly over 0..1).
namespace UnityEngine
{
    public class Gradient
    {
        /// <summary>
        /// These are plain arrays, so editing an element changes the gradient. Unity's colorKeys
        /// and alphaKeys return copies, so there only assignment or SetKeys changes the keys.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = colorKeys == null ? 0 : colorKeys.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && colorKeys[i].time < time) i++;
                if (i == 0) c = colorKeys[0].color;
                else if (i == n) c = colorKeys[n - 1].color;
                else
                {
                    GradientColorKey k0 = colorKeys[i - 1], k1 = colorKeys[i];
                    c = Color.Lerp(k0.color, k1.color, (time - k0.time) / (k1.time - k0.time));
                }
            }
            float a = 1f;
            n = alphaKeys == null ? 0 : alphaKeys.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && alphaKeys[i].time < time) i++;
                if (i == 0) a = alphaKeys[0].alpha;
                else if (i == n) a = alphaKeys[n - 1].alpha;
                else
                {
                    GradientAlphaKey k0 = alphaKeys[i - 1], k1 = alphaKeys[i];
                    a = Mathf.Lerp(k0.alpha, k1.alpha, (time - k0.time) / (k1.time - k0.time));
                }
            }
            c.a = a;
            return c;
        }
    }
}
