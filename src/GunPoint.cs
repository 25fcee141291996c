using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class GunPoint : MonoBehaviour {

    public float RotateSpeed = 1f;
    public float Radius = 1f;
    public int MovementRange = 100;

    private Vector2 _centre;
    private float _angle;

    Vector3 zAxis = new Vector3(0, 0, 1f);

    Vector3 m_StartPos;
    bool m_UseX, m_UseY;

    void Start()
    {
        // Where the point stands in the player's space when the game begins.
        m_StartPos = transform.localPosition;
    }

    void Update()
    {
        float moveHorizontal = CrossPlatformInputManager.GetAxis("Horizontal_2") * Time.deltaTime * RotateSpeed;
        float moveVertical = CrossPlatformInputManager.GetAxis("Vertical_2") * Time.deltaTime * RotateSpeed;

        Vector3 newPos = Vector3.zero;

        // Placed fresh from m_StartPos in the parent's space each frame, so the point stays on the
        // player and the stick offset never builds up. ClampMagnitude keeps it within MovementRange.
        transform.localPosition = m_StartPos;
        newPos.x = moveHorizontal;
        newPos.y = moveVertical;

        transform.localPosition = Vector3.ClampMagnitude(newPos, MovementRange) + m_StartPos;
    }


}
