/*
 * Spawns one world-map model per StoreManager character, keyed by charName, and moves the current
 * character's model between map nodes. Start waits half a second, builds the models, then
 * subscribes to character changes and node updates; OnDestroy unsubscribes both. When
 * Node.targetNode changes, the model jumps there with a DOTween arc scaled by distance. During the
 * jump it sets the animator's Grounded and GoingDown flags and turns to face the node, then the
 * camera.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapCharacterManager : MonoBehaviour
{
    /// <summary>
    /// Filled in Start; Dictionary.Add throws if two characters share a charName.
    /// </summary>
    public Dictionary<string, GameObject> players;
    public string currentPlayer;
    public GameObject currentNode;
    Animator anim;
    private static readonly int state_Grounded = Animator.StringToHash("Grounded");
    private static readonly int state_GoingDown = Animator.StringToHash("GoingDown");

    public Vector3 playerOffset = new Vector3(0, 0.17f, -0.18f);
    
    Rigidbody rb;

    public float jumpSpeed = 30;
    public float jumpHeightFactor = 0.3f;

    float yPos;

    /// <summary>
    /// Falls back to the camera's saved map position when no node is current.
    /// </summary>
    Vector3 playerPos
    {
        get
        {
            if (currentNode == null)
            {
                return WorldMapCam.instance.lastWMPosition + playerOffset;
            }
            return currentNode.transform.position + playerOffset;
        }
    }

    IEnumerator Start()
    {
        // Handlers are subscribed only after this delay, so events fired earlier are not received.
        yield return new WaitForSeconds(0.5f);

        players = new Dictionary<string, GameObject>();
        for (int i = 0; i < StoreManager.instance.characters.Count; i++)
        {
            // Every model spawns at the saved map position; only the current character's is
            // explicitly activated.
            players.Add(StoreManager.instance.characters[i].charName, Instantiate(StoreManager.instance.characters[i].worldmapPrefab, WorldMapCam.instance.lastWMPosition + playerOffset, Quaternion.identity));
            if (StoreManager.instance.characters[i].charName == StoreManager.instance.CurrentCharacter.charName)
            {
                currentPlayer = StoreManager.instance.characters[i].charName;
                players[currentPlayer].gameObject.SetActive(true);
            }
        }

        StoreManager.OnCharacterChange += OnCharacterChange;
        Node.OnNodeUpdate += OnNodeUpdate;
        // Read after subscribing, so a jump happens only once the target differs from this node.
        currentNode = Node.targetNode;
    }

    void OnDestroy()
    {
        StoreManager.OnCharacterChange -= OnCharacterChange;
        Node.OnNodeUpdate -= OnNodeUpdate;
    }

    void OnCharacterChange(string character)
    {
        if (players.ContainsKey(currentPlayer))
        {
            players[currentPlayer].SetActive(false);
        }
        
        currentPlayer = character;
        // An unknown name makes the indexer throw here.
        players[currentPlayer].transform.position = playerPos;
        players[currentPlayer].SetActive(true);
    }

    void Update()
    {
    }

    void OnNodeUpdate()
    {
        // A null target is stored but starts no jump, so the model stays put.
        if (players[currentPlayer] != null && currentNode != Node.targetNode)
        {
            anim = (Animator)players[currentPlayer].GetComponentInChildren(typeof(Animator));
            rb = players[currentPlayer].GetComponent<Rigidbody>();

            currentNode = Node.targetNode;

            if (currentNode == null)
            {
                return;
            }

            yPos = players[currentPlayer].transform.position.y;
            
            // Kills running tweens so a new jump replaces one in progress instead of stacking.
            players[currentPlayer].transform.DOKill();
            float distance = Vector3.Distance(players[currentPlayer].transform.position, currentNode.transform.position);
            // Example: 6 units at jumpSpeed 30 gives a 0.2 s jump whose arc is 1.8 units high at
            // jumpHeightFactor 0.3.
            float jumpTime = distance / jumpSpeed;
            players[currentPlayer].transform.DOJump(playerPos, distance * jumpHeightFactor, 1, jumpTime).SetEase(Ease.Linear).OnStart(() =>
            {
                anim.SetBool(state_Grounded, false);
                anim.SetBool(state_GoingDown, false);
                Vector3 dir = currentNode.transform.position - players[currentPlayer].transform.position;
                dir.y = 0;
                players[currentPlayer].transform.DORotateQuaternion(Quaternion.LookRotation(dir), 0.3f);
            }
            ).OnUpdate(() =>
            {
                // True on frames where the model is lower than it was the frame before, so after
                // the top of the arc.
                anim.SetBool(state_GoingDown, players[currentPlayer].transform.position.y < yPos);
                yPos = players[currentPlayer].transform.position.y;
            }
            ).OnComplete(() =>
            {
                anim.SetBool(state_Grounded, true);

                // On landing the model turns horizontally to face the camera.
                Vector3 dir = WorldMapCam.instance.transform.position - players[currentPlayer].transform.position;
                dir.y = 0;
                players[currentPlayer].transform.DORotateQuaternion(Quaternion.LookRotation(dir), 0.3f);
            });
        }
    }
}
