// Stand-in for DOTween Pro's DOTweenPath: moves its transform from where it stands through world waypoints at even speed (straight or Catmull-Rom).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        /// <summary>
        /// DOTween Pro's component also offers closed paths, orientation and relative waypoints;
        /// none of these are read here.
        /// </summary>
        public List<Vector3> wps = new List<Vector3>();
        public PathType pathType;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        public bool autoKill = true;
        public string id = "";

        [NonSerialized] bool created;

        void Start() { Create(); }

        public void DOPlay()
        {
            Create();
            foreach (Tween t in DOTween.Find(gameObject, null)) t.Play();
        }

        void Create()
        {
            if (created) return;
            created = true;
            Transform tr = transform;
            var t = new CurveTweener(() => tr.position, v => tr.position = v, duration, Along);
            t.target = gameObject;
            if (!string.IsNullOrEmpty(id)) t.id = id;
            DOTween.Add(t).SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill);
            if (!autoPlay) t.Pause();
        }

        // The offset from the start at a fraction of the path's length.
        Func<float, Vector3> Along(Vector3 start)
        {
            var points = new List<Vector3> { start };
            points.AddRange(wps);
            // Catmull-Rom is sampled at a fixed 10 points per segment here; DOTween Pro's path
            // takes its resolution from a pathResolution setting.
            if (pathType == PathType.CatmullRom && points.Count > 2) points = CatmullRom(points, 10);
            var lengths = new float[points.Count];
            for (int i = 1; i < points.Count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            float total = lengths[points.Count - 1];
            return e =>
            {
                if (points.Count < 2 || total <= 0f) return Vector3.zero;
                float d = Mathf.Clamp01(e) * total;
                int i = 1;
                while (i < points.Count - 1 && lengths[i] < d) i++;
                float seg = lengths[i] - lengths[i - 1];
                return Vector3.Lerp(points[i - 1], points[i], seg > 0f ? (d - lengths[i - 1]) / seg : 1f) - start;
            };
        }

        static List<Vector3> CatmullRom(List<Vector3> p, int steps)
        {
            var result = new List<Vector3> { p[0] };
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Count - 1)];
                for (int s = 1; s <= steps; s++)
                {
                    float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
                    result.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
                }
            }
            return result;
        }
    }
}
