/*
 * Lets a touch drag a physics block. Update compares UICamera's touch count with the previous
 * frame's count. When a new touch lands on this block, it turns off gravity, freezes rotation and
 * registers the block with the shared play-blocks game. While dragging, FixedUpdate pulls the
 * block toward the touch point. When the count drops, physics is restored, the game coroutine
 * restarts and every PlayBlockReward is enabled again. Collisions play a random clip.
 */
using UnityEngine;

public class PlayBlockMovement : MonoBehaviour
{
    private Rigidbody rb;
    private RigidbodyConstraints originalConstraints;
    /// <summary>
    /// Screen-space depth of the block at Start, reused so the drag target stays on that plane.
    /// </summary>
    private float distanceToScreen;
    private Ray ray;
    private RaycastHit hit;
    private bool isDragging;

    private CharacterGameUI_Activity_PlayBlocks game;
    private PlayBlockReward[] playBlockReward;
    private AudioSource audioSource;
    public AudioClip[] collisionClips;

    private int touchCount;
    private int previousTouchCount;

    public float force = 20f;

    private void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        // Saved so releasing the block restores its own constraints rather than FreezeRotation.
        originalConstraints = rb.constraints;
        distanceToScreen = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;
        audioSource = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        game = FindObjectOfType<CharacterGameUI_Activity_PlayBlocks>();
        playBlockReward = FindObjectsOfType<PlayBlockReward>();
    }

    private void FixedUpdate()
    {
        if (isDragging)
        {
            Vector3 mousePositionOnScreen = Camera.main.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, distanceToScreen));
            Vector3 direction = mousePositionOnScreen - transform.position;
            // Speed is proportional to distance, so a 0.5-unit gap with force 20 gives a speed of
            // 10 and the block slows as it nears the touch.
            rb.velocity =  direction * force;
        }
    }

    void Update()
    {
        touchCount = UICamera.touchCount;

        if (ScreenWipeManager.Instance.isInWipeState == false)
        {
            // Only a rising count starts a drag, and the count is stored even when the ray misses
            // this block.
            if (touchCount > 0 && touchCount > previousTouchCount)
            {
                previousTouchCount = touchCount;

                ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
                if (Physics.Raycast(ray, out hit) && hit.transform == transform)
                {
                    rb.useGravity = false;
                    rb.constraints = RigidbodyConstraints.FreezeRotation;
                    isDragging = true;
                    game.currentBlock = transform;
                    game.StopCoroutine();
                    game.isLookingAtBlock = true;
                }
            }
            if (touchCount == previousTouchCount && isDragging)
            {
                if (game.hasMovedBlock == false)
                {
                    game.hasMovedBlock = true;
                }

                // Rewards are disabled on every frame the drag is held.
                foreach (PlayBlockReward playReward in playBlockReward)
                {
                    playReward.enabled = false;
                }
            }
            if (touchCount < previousTouchCount)
            {
                previousTouchCount = touchCount;
                rb.useGravity = true;
                rb.constraints = originalConstraints;
                isDragging = false;
                game.StartCoroutine();

                foreach (PlayBlockReward playReward in playBlockReward)
                {
                    playReward.enabled = true;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!audioSource.isPlaying)
        {
            // Random.Range with int bounds excludes the max, so any clip index can be picked.
            audioSource.PlayOneShot(collisionClips[Random.Range(0, collisionClips.Length)]);
        }
    }
}
