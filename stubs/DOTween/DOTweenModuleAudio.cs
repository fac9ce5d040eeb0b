// Stand-in for DOTween's audio shortcut: AudioSource volume fades.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Float(() => target.volume, v => target.volume = v, endValue, duration));
        }
    }
}
