/*
 * When the bowling ball enters this trigger, the main camera jumps to a randomly chosen overhead
 * view. The ball's velocity is then rescaled so its forward speed equals zVelocityCap.
 */
using UnityEngine;

public class BowlingOverheadCameraTrigger : MonoBehaviour
{
    [System.Serializable]
    public struct OverheadCameraTransform
    {
        public string elementName;
        [Tooltip("Local position of the camera.")]
        public Vector3 overheadCameraPosition;
        [Tooltip("Local rotation of the camera.")]
        public Vector3 overheadCameraRotation;
    }

    public OverheadCameraTransform[] overheadCameraTransforms;
    private Transform mainCameraTransform;
    private Rigidbody bowlingBallRigidBody;
    private int randomCameraView;
    private float multiplyByToReachCap;
    public float zVelocityCap = 33.333f;

    void Start()
    {
        mainCameraTransform = Camera.main.transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "BowlingBall")
        {
            // Random.Range with integers excludes the upper bound, so any entry of the array can
            // be chosen.
            randomCameraView = Random.Range(0, overheadCameraTransforms.Length);
            mainCameraTransform.localPosition = overheadCameraTransforms[randomCameraView].overheadCameraPosition;
            mainCameraTransform.localEulerAngles = overheadCameraTransforms[randomCameraView].overheadCameraRotation;

            bowlingBallRigidBody = other.GetComponent<Rigidbody>();
            // All three components are multiplied by the same factor, which keeps the direction.
            // For example, z = 20 with the default cap gives about 1.667, so an x of 0.3 becomes
            // 0.5.
            multiplyByToReachCap = zVelocityCap / bowlingBallRigidBody.velocity.z;
            bowlingBallRigidBody.velocity = new Vector3(bowlingBallRigidBody.velocity.x * multiplyByToReachCap, bowlingBallRigidBody.velocity.y * multiplyByToReachCap, bowlingBallRigidBody.velocity.z * multiplyByToReachCap);
        }
    }
}
