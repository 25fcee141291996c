/*
 * Moves the player from the left stick each frame, scaled by speed and frame time, records the
 * position and sets the idle or running animator flags; WASD keys add a fixed move afterwards.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour
{
    public float speed;

    public Animator playerAnim;
    private float playerFacing;

    public Vector2 playerTransfrom;

    // Use this for initialization
    void Start()
    {
        playerAnim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {


        float moveHorizontal = CrossPlatformInputManager.GetAxis("Horizontal") * Time.deltaTime * speed;
        float moveVertical = CrossPlatformInputManager.GetAxis("Vertical") * Time.deltaTime * speed;

        Vector2 newPos = new Vector2(moveHorizontal, moveVertical);

        // Translate works in the object's own space, so a rotated player would move along its
        // rotated axes.
        transform.Translate(newPos.x, newPos.y, 0);


        playerTransfrom = new Vector2(transform.position.x, transform.position.y);

        // Only stick input counts here, so moving by keys alone shows the idle state.
        if (moveHorizontal != 0 || moveVertical != 0)
        {
            playerAnim.SetBool("isIdle", false);
            playerAnim.SetBool("isRunning", true);
        }
        else
        {
            playerAnim.SetBool("isIdle", true);
            playerAnim.SetBool("isRunning", false);
        }



        //keyboard movement for testing
        if (Input.GetKey(KeyCode.W))
        {
            // The else-if chain moves on one key per frame at 5 units per second, W first, with no
            // diagonals; this happens after playerTransfrom is stored.
            transform.position += Vector3.up * Time.deltaTime * 5;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            transform.position += Vector3.down * Time.deltaTime * 5;
        }
        else if (Input.GetKey(KeyCode.A))
        {
            transform.position += Vector3.left * Time.deltaTime * 5;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            transform.position += Vector3.right * Time.deltaTime * 5;
        }

    }
}
