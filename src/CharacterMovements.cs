/*
 * Rotates the character's hands around the z axis while keys are held, reading the Horizontal axis
 * each frame. Y turns the top hand together with the hand item, katana and particle transforms
 * around the top anchor. X turns the back hand around its own anchor, and C turns both.
 */
using UnityEngine;

public class CharacterMovements : MonoBehaviour
{

    [SerializeField]
    private Transform topHandAnchor;
    [SerializeField]
    private Transform backHandAnchor;

    [SerializeField]
    private Transform topHand;
    [SerializeField]
    private Transform backHand;
    [SerializeField]
    private Transform handItem;
    [SerializeField]
    private Transform legendaryKatana;
    [SerializeField]
    private Transform handItemParticle;

    [SerializeField]
    private float _rotationSpeed;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Keys are checked independently. Example: holding Y and C with input 1 and _rotationSpeed
		// 2 turns the top hand 4 degrees and the back hand 2 in that frame.
		if(Input.GetKey(KeyCode.Y))
        {
            RotateTopHand();
        }

        if (Input.GetKey(KeyCode.X))
        {
            RotateBottomHand();
        }

        if (Input.GetKey(KeyCode.C))
        {
            RotateHandsSync();
        }
    }

    private void RotateTopHand()
    {
        float horizontalInput = Input.GetAxis("Horizontal");

        // Horizontal input in -1..1 times _rotationSpeed gives this frame's angle in degrees; all
        // four transforms share one pivot and angle, so the held items stay with the hand.
        topHand.RotateAround(topHandAnchor.position, Vector3.forward, horizontalInput * _rotationSpeed);
        handItem.RotateAround(topHandAnchor.position, Vector3.forward, horizontalInput * _rotationSpeed);
        legendaryKatana.RotateAround(topHandAnchor.position, Vector3.forward, horizontalInput * _rotationSpeed);
        handItemParticle.RotateAround(topHandAnchor.position, Vector3.forward, horizontalInput * _rotationSpeed);
    }

    private void RotateBottomHand()
    {
        float horizontalInput = Input.GetAxis("Horizontal");

        backHand.RotateAround(backHandAnchor.position, Vector3.forward, horizontalInput * _rotationSpeed);
    }

    private void RotateHandsSync()
    {
        RotateTopHand();
        RotateBottomHand();
    }
}
