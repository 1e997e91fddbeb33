/*
 * Tracks one pin's starting pose, plays a hit sound scaled by impact speed and decides whether the
 * pin was knocked down. CheckBowledOver sets a flag that stays set until ResetPin. CleanUpPin then
 * lifts knocked pins by offscreenYOffset and puts standing ones back in place.
 */
using UnityEngine;

public class BowlingPineConePin : MonoBehaviour
{
    public int pinNumber;
    private Transform currentTransform;
    public Vector3 originPos;
    public Vector3 originRot;
    public Vector3 originScale;
    public float offscreenYOffset;
    [SerializeField]
    private Rigidbody pinRigidbody;
    private bool isBowledOver;
    public AudioClip[] pineConeHitSfx;
    [SerializeField]
    private AudioSource pineConeAudioSource;
    public float volumeDampen;
    private float newVolume;
   
	void Start ()
    {
        currentTransform = transform;
        // The pose read here is what ResetPin and CleanUpPin restore, so the pin must be standing
        // in place when Start runs.
        originPos = currentTransform.localPosition;
        originRot = currentTransform.localEulerAngles;
        originScale = currentTransform.localScale;
        pineConeAudioSource.clip = pineConeHitSfx[Random.Range(0, pineConeHitSfx.Length)];
	}

    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "Pin" || collision.collider.tag == "BowlingBall")
        {
            PlayPineConeHitSfx(collision);
        }
    }

    private void PlayPineConeHitSfx(Collision collision)
    {
        // Volume grows with impact speed. For example, a relative speed of 6 with volumeDampen 12
        // gives 0.5.
        newVolume = collision.relativeVelocity.magnitude / volumeDampen;
        pineConeAudioSource.volume = newVolume;
        pineConeAudioSource.Play();
    }

    public bool CheckBowledOver()
    {
        // A pin counts as down once it is more than 0.75 from its start or its local y reaches
        // 0.1.
        if (Vector3.Distance(currentTransform.localPosition, originPos) > 0.75f)
        {
            isBowledOver = true;
        }

        if (currentTransform.localPosition.y >= 0.1f)
        {
            isBowledOver = true;
        }

        if(!isBowledOver && pinRigidbody != null)
        {
            // A standing pin is made kinematic, so later hits no longer move it.
            pinRigidbody.isKinematic = true;
        }

        return isBowledOver;
    }

    public void CleanUpPin()
    {
        if(isBowledOver)
        {
            if(pinRigidbody != null)
            {
                pinRigidbody.isKinematic = true;
            }

            if(currentTransform != null)
            {
                currentTransform.localPosition = originPos + Vector3.up * offscreenYOffset;
                currentTransform.localEulerAngles = originRot;
            }
        }
        else
        {
            ResetPin();
        }
    }

    public void ResetPin()
    {
        if(pineConeAudioSource != null)
        {
            pineConeAudioSource.clip = pineConeHitSfx[Random.Range(0, pineConeHitSfx.Length)];
        }

        if (pinRigidbody != null)
        {
            // The body is kinematic while the transform is moved back, and physics is turned on
            // again only afterwards.
            pinRigidbody.isKinematic = true;
        }
        isBowledOver = false;

        if(currentTransform != null)
        {
            currentTransform.localPosition = originPos;
            currentTransform.localEulerAngles = originRot;
            currentTransform.localScale = originScale;
        }
        if (pinRigidbody != null)
        {
            pinRigidbody.isKinematic = false;
        }
    }
}
