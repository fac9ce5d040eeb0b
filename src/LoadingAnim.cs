/*
 * Rebuilds a ring of pointsNb circles under this transform on every enable, then animates it with
 * DOTween. In rotate mode all circles sit at the top and spin with staggered delays and shrinking
 * sizes, forming a trail. In scale mode they are spread around the circle and pulse one after
 * another from a coroutine that reissues the tweens every loopTime. InitPos destroys every child
 * first, so this object should hold nothing but the generated points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;

public class LoadingAnim : MonoBehaviour {
    public enum AnimType { rotate, scale };

    public AnimType animType;

    public int pointsNb = 10;

    public Color pointsColor;

    public GameObject circlePrefab;
    private List<Transform> points = new List<Transform>();
    public float loopTime = 2;
    public float delayBetweenPoints = 0.1f;
    public float scaleSmall = 0.3f;
    public float scaleBig = 2;
    public float radius = 100;
    public Ease easeType;


    void OnEnable()
    {
        InitPos();
        SetColor();

        if (animType == AnimType.rotate)
            AnimRotate();
        else
            AnimScale();
    }

    public void SetColor()
    {
        foreach (Image i in GetComponentsInChildren<Image>())
            i.color = pointsColor;
    }

    void AnimRotate()
    {
        // Point i starts delayBetweenPoints*i later, so at 0.1 the tenth point lags 0.9s, then
        // adds -360 degrees every loopTime forever.
        for(int i = 0; i < points.Count; i++)
            points[i].DORotate(new Vector3(0, 0, -360), loopTime, RotateMode.LocalAxisAdd).SetDelay(delayBetweenPoints * i).SetEase(easeType).SetLoops(-1, LoopType.Restart);
    }

    private bool isPlaying = false;

    void AnimScale()
    {
        StartCoroutine(ScaleUp());
    }

    IEnumerator ScaleUp()
    {
        isPlaying = true;

        while(isPlaying)
        {
            for(int i = 0; i < points.Count; i++)
            {
                 // A fresh local per iteration lets each OnComplete closure shrink its own circle.
                 Transform p = points[i].GetComponentInChildren<Image>().transform;
                 // With loopTime 2 and 10 points, point 3 starts at 0.6s, grows for 1s, then
                 // shrinks for 1s.
                 p.DOScale(scaleBig, loopTime / 2).SetDelay(loopTime / points.Count * i).SetEase(Ease.InQuad).OnComplete(() => p.DOScale(scaleSmall, loopTime / 2).SetEase(Ease.OutQuad));
            }

            yield return new WaitForSeconds(loopTime);
        }

    }
    

    public void InitPos()
    {

        // Going backwards with DestroyImmediate keeps indices valid as childCount drops at once.
        for (int c = transform.childCount - 1; c >= 0; c--)
            DestroyImmediate(transform.GetChild(c).gameObject);

        points.Clear();

        for (int i = 0; i < pointsNb; i++)
        {
            if (circlePrefab != null)
            {
                Transform t = Instantiate(circlePrefab, this.transform).transform;
                // The image sits radius above the pivot, so rotating its parent moves it around
                // the ring.
                t.GetComponentInChildren<Image>().transform.localPosition = Vector3.up * radius;

                if (animType == AnimType.rotate)
                {
                    t.localEulerAngles = new Vector3(0, 0, 0);
                    // For 10 points, i=0 gets scaleBig 2 and i=9 gets scaleSmall 0.3.
                    t.GetComponentInChildren<Image>().transform.localScale = Vector3.one * Mathf.Lerp(scaleBig, scaleSmall, i / (pointsNb - 1f));
                }
                else if (animType == AnimType.scale)
                {
                    // Integer arithmetic; with 10 points, i=3 gives -108 degrees.
                    t.localEulerAngles = new Vector3(0, 0, i * -360 / pointsNb);
                    t.GetComponentInChildren<Image>().transform.localScale = Vector3.one * scaleSmall;
                }

                points.Add(t);
            }
        }

    }

}
