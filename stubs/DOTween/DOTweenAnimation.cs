// Stand-in for DOTween Pro's DOTweenAnimation: a tween set up on a component, made at Start (or at the first control call) and controlled per GameObject.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// DOTween Pro's AnimationType has more members than these, such as punch position and text
        /// animations.
        /// </summary>
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, PunchScale, ShakePosition, ShakeRotation }

        public string id = "";
        public AnimationType animationType;
        public Component target;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool isFrom;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;
        public UnityEvent onComplete = new UnityEvent();

        [NonSerialized] Tween tween;
        [NonSerialized] bool created;

        void Start() { Create(); }

        void OnDestroy()
        {
            if (tween != null) tween.Kill();
        }

        public void DOPlay() { foreach (Tween t in Own(null)) t.Play(); }
        public void DOPause() { foreach (Tween t in Own(null)) t.Pause(); }
        public void DORestart() { foreach (Tween t in Own(null)) t.Restart(); }
        public void DORewind() { foreach (Tween t in Own(null)) t.Rewind(); }
        public void DOPlayBackwards() { foreach (Tween t in Own(null)) t.PlayBackwards(); }
        public void DOPlayById(string id) { foreach (Tween t in Own(id)) t.Play(); }
        public void DORestartById(string id) { foreach (Tween t in Own(id)) t.Restart(); }

        // Every tween with the id, whatever its GameObject.
        public void DORestartAllById(string id)
        {
            foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>()) a.Create();
            DOTween.Restart(id);
        }

        // The tweens of this GameObject's animations (with the id, when one is given); any not yet made are made first.
        Tween[] Own(string withId)
        {
            foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>()) a.Create();
            return DOTween.Find(gameObject, withId).ToArray();
        }

        void Create()
        {
            if (created) return;
            created = true;
            Tweener t = Make();
            if (t == null) return;
            t.target = gameObject;
            if (!string.IsNullOrEmpty(id)) t.id = id;
            if (isRelative) t.SetRelative();
            if (isFrom) t.From(isRelative);
            t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill).OnComplete(() => onComplete?.Invoke());
            if (!autoPlay) t.Pause();
            tween = t;
        }

        Tweener Make()
        {
            Transform tr = target != null ? target.transform : transform;
            switch (animationType)
            {
                case AnimationType.Move: return tr.DOMove(endValueV3, duration);
                case AnimationType.LocalMove: return tr.DOLocalMove(endValueV3, duration);
                case AnimationType.Rotate: return tr.DORotate(endValueV3, duration);
                case AnimationType.LocalRotate: return tr.DOLocalRotate(endValueV3, duration);
                case AnimationType.Scale: return tr.DOScale(endValueV3, duration);
                // Punch and shake use the shortcuts' default vibrato, elasticity and randomness
                // here; DOTween Pro's component takes these from its inspector settings.
                case AnimationType.PunchScale: return tr.DOPunchScale(endValueV3, duration);
                case AnimationType.ShakePosition: return tr.DOShakePosition(duration, endValueV3);
                case AnimationType.ShakeRotation: return tr.DOShakeRotation(duration, endValueV3, 10, 90f, true);
                case AnimationType.Color:
                case AnimationType.Fade:
                    return Paint(target != null ? target.gameObject : gameObject);
                default: return null;
            }
        }

        // Colour or alpha of the first Image, Text, SpriteRenderer (or, for a fade, CanvasGroup) found on the GameObject.
        Tweener Paint(GameObject go)
        {
            bool fade = animationType == AnimationType.Fade;
            Func<Color> get = null;
            Action<Color> set = null;
            Image image = go.GetComponent<Image>();
            Text text = go.GetComponent<Text>();
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            // Only these four components are looked for here; DOTween Pro also tweens colour on
            // other targets, such as a Renderer's material or a Light.
            if (image != null) { get = () => image.color; set = c => image.color = c; }
            else if (text != null) { get = () => text.color; set = c => text.color = c; }
            else if (sprite != null) { get = () => sprite.color; set = c => sprite.color = c; }
            else if (group != null && fade)
                return ShortcutExtensions.On(group, Tweens.Float(() => group.alpha, a => group.alpha = a, endValueFloat, duration));
            if (get == null) return null;
            if (fade) return ShortcutExtensions.On(go, Tweens.Float(() => get().a, a => set(DOTweenModuleUI.WithAlpha(get(), a)), endValueFloat, duration));
            return ShortcutExtensions.On(go, Tweens.Color(get, set, endValueColor, duration));
        }
    }
}
