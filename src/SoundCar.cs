/*
 * Each physics step sets the engine sound's pitch from the rigidbody's speed and enables the sound
 * when the pitch changes.
 */
using UnityEngine;

public class SoundCar : MonoBehaviour
{
    public WheelCollider rearWheel1;
    public WheelCollider rearWheel2;
    public AudioSource engineSound;
    private float soundPitch;

    private void FixedUpdate() {
        // Speed 30 gives pitch 0.5.
        soundPitch = GetComponent<Rigidbody>().velocity.magnitude / 60;
        if (engineSound.pitch != soundPitch) {
            engineSound.pitch = soundPitch;
            engineSound.enabled = true;
        }
    }
    private void OnGUI() {
    }
}
