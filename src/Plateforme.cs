/*
 * Moves a platform back and forth along the vertices of a Ferr2D path, spending one total travel
 * time that is shared among the segments in proportion to their length. Start measures the
 * segments, places the platform on the first vertex (or on the last when reversed) and then calls
 * init, either at once or when the switch fires TurnOn. init runs the chain only once. BeginMoving
 * waits startDelay and picks the first leg. MoveToDestination then lerps along each leg and calls
 * nextVert, which picks the next leg and starts MoveToDestination again, with a pause at each end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Plateforme : MonoBehaviour
{
    public float temps = 5;//temps pour parcourir tout le chemin
    float tempsDePause = 0.5f;//temps de pause en haut et en bas
    /// <summary>
    /// The time spent moving over the whole path: temps minus the pause, so with temps 5 it is 4.5
    /// s.
    /// </summary>
    private float tempsDeplacement;
    bool montant = true;//indique si c'est une descente ou une remontée
    public float startDelay;
    public bool reverse;
    /// <summary>
    /// distances[i] is the length from vertex i to vertex i+1, so it has one fewer entry than
    /// vertices.
    /// </summary>
    List<float> distances = new List<float>();
    public GameObject chemin;
    public GameObject plateforme;
    List<Vector2> vertices;
    float d;
    int index;
    float longueur;
    public bool oneTime;
    bool hasStarted;
    public bool turnedOn = true;
    public Interrupteur interrupteur;

    float delay;
    float duration;
    Vector3 destination;
    float startTime;
    Vector3 startPos;


    void Start()
    {

        plateforme.tag = "MovingPlatform";
        tempsDeplacement = temps - tempsDePause;
        // The path vertices are applied as localPosition of plateforme, so they are read in the
        // platform's parent space, and the platform keeps its own z.
        vertices = chemin.GetComponent<Ferr2D_Path>().pathVerts;
        for (int i = 0; i < vertices.Count - 1; ++i)
        {
            distances.Add(Vector2.Distance(vertices[i], vertices[i + 1]));
            longueur += Vector2.Distance(vertices[i], vertices[i + 1]);
        }
        if (reverse)
        {
            montant = false;
            index = vertices.Count - 1;
            plateforme.transform.localPosition = new Vector3(vertices[vertices.Count - 1].x, vertices[vertices.Count - 1].y, plateforme.transform.localPosition.z);
        }
        else
        {
            index = 0;
            plateforme.transform.localPosition = new Vector3(vertices[0].x, vertices[0].y, plateforme.transform.localPosition.z);
        }

        if(turnedOn){
            init();
        }else{
            if(interrupteur != null){
                interrupteur.TurnOn += init;
            }
        }

    }

    void OnDestroy()
    {
        if (interrupteur != null) interrupteur.TurnOn -= init;
    }

    public void init(){
        // hasStarted stops a second TurnOn or init call from starting another movement chain.
        if(!hasStarted){
            turnedOn = true;
            hasStarted = true;
            StartCoroutine(BeginMoving());
        }
    }

    IEnumerator BeginMoving()
    {
        yield return new WaitForSeconds(startDelay);
        if (montant)
        {
            d = distances[index];
            index++;
        }
        else
        {
            d = distances[index - 1];
            index--;
        }
        delay = tempsDePause;
        // The leg gets its share of the moving time. For example, with tempsDeplacement 4.5, a leg
        // of 2 and a path length of 6, the leg takes 1.5 s.
        duration = tempsDeplacement * d / longueur;
        destination = new Vector3(vertices[index].x, vertices[index].y, plateforme.transform.localPosition.z);
        StartCoroutine(MoveToDestination());
    }
    IEnumerator MoveToDestination()
    {
		// startPos is taken before the pause, so the lerp begins from the vertex where the
		// platform is resting.
		startPos = plateforme.transform.localPosition;
        yield return new WaitForSeconds(delay);
        startTime = Time.time;
        Vector2 dir = (destination - plateforme.transform.localPosition).normalized;

        float alpha = 0;

        while (alpha < 1)
        {
            // The Clamp01 result reaches exactly 1, which ends the loop. The position is then set
            // to destination.
            alpha = Mathf.Clamp01((Time.time - startTime) / duration);
            plateforme.transform.localPosition = Vector3.Lerp(startPos, destination, alpha);

            yield return new WaitForEndOfFrame();
        }

        plateforme.transform.localPosition = destination;

        nextVert();
    }

    void nextVert()
    {

        // At either end vertex the direction flips and the platform pauses. With oneTime set, the
        // chain stops the first time an end is reached.
        if (index == 0 || index == vertices.Count - 1)// si la plateforme est en haut ou en bas
        {
            if (oneTime)
            {
                return;
            }
            else
            {
                montant = !montant;
                delay = tempsDePause;
            }
        }
        else
        {
            // Intermediate vertices are passed without a pause.
            delay = 0;
        }
        if (montant)
        {
            d = distances[index];
            index++;
        }
        else
        {
            d = distances[index - 1];
            index--;
        }
        destination = new Vector3(vertices[index].x, vertices[index].y, plateforme.transform.localPosition.z);
        duration = tempsDeplacement * d / longueur;
        StartCoroutine(MoveToDestination());
    }
}
