/*
 * Draws a laser between the start and end transforms with a LineRenderer and an EdgeCollider2D. It
 * first waits waitSecondsBeforeFirst, then repeats on for secondsOn and off for secondsOff without
 * end. Update redraws only when either end has moved. ToggleLaser switches the particles, line,
 * collider, end sprites and sound together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
    [Header("Objects")]
    public Transform start;
    public Transform end;
    public ParticleSystem particles;
    public Sprite offSprite;
    public Sprite onSprite;
    SpriteRenderer startRenderer;
    SpriteRenderer endRenderer;
    EdgeCollider2D col;
    LineRenderer laserLine;
    AudioSource laserSound;

    [Header("Time info")]
    public float waitSecondsBeforeFirst = 1f;
    public float secondsOn = 3.0f;
    public float secondsOff = 3.0f;

    private Vector3 lastStartPos;
    private Vector3 lastEndPos;
    bool init;

    void Start()
    {
        laserLine = GetComponentInChildren<LineRenderer>();
        laserLine.startWidth = 1f;
        laserLine.endWidth = 1f;
        laserSound = GetComponent<AudioSource>();
        // The routine's first step is a wait, so ToggleLaser, which uses col and the renderers,
        // runs only after the rest of Start has set them.
        StartCoroutine(LaserRoutine());
        col = GetComponent<EdgeCollider2D>();
        col.edgeRadius = 0.3f;
        lastStartPos = start.position;
        lastEndPos = end.position;
        startRenderer = start.GetComponent<SpriteRenderer>();
        endRenderer = end.GetComponent<SpriteRenderer>();
        UpdateLaser();
        ToggleLaser(false);
    }

    void Update()
    {
        if (lastStartPos != start.position || lastEndPos != end.position)
        {
            UpdateLaser();
        }
    }

    void UpdateLaser()
    {
        lastStartPos = start.position;
        lastEndPos = end.position;
        // Each end is turned so its up axis faces the other end.
        start.up = (end.position - start.position);
        end.up = (start.position - end.position);
        // Both line points are shifted one unit along +z.
        laserLine.SetPosition(0, start.position + Vector3.forward);
        laserLine.SetPosition(1, end.position + Vector3.forward);
        // Collider points are first set, then refreshed only while on. A move made during the off
        // phase is applied to the collider when the laser turns on.
        if (!init || col.enabled)
        {
            col.points = new Vector2[] { start.localPosition, end.localPosition };
            init = true;
        }
    }

    private IEnumerator LaserRoutine()
    {
        //On wait x sec
        yield return new WaitForSeconds(waitSecondsBeforeFirst);
        while (true)
        {
            //We turn the laser on
            ToggleLaser(true);
            //On wait x sec
            yield return new WaitForSeconds(secondsOn);
            //We turn off the laser
            ToggleLaser(false);
            //On wait x sec
            yield return new WaitForSeconds(secondsOff);
        }
    }

    private void ToggleLaser(bool isOn)
    {
        particles.gameObject.SetActive(isOn);
        laserLine.enabled = isOn;
        col.enabled = isOn;
        if (isOn)
        {
            UpdateLaser();
        }
        // The end sprites are swapped only when an AudioSource exists.
        if (laserSound)
        {
            if (isOn)
            {
                startRenderer.sprite = onSprite;
                endRenderer.sprite = onSprite;
                laserSound.Play();
            }
            else
            {
                startRenderer.sprite = offSprite;
                endRenderer.sprite = offSprite;
                laserSound.Stop();
            }
        }
    }
}
