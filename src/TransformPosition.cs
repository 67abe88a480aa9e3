/*
 * Each frame either forces the object's pose from the inspector fields or copies the current pose
 * into them.
 */
using UnityEngine;

public class TransformPosition : MonoBehaviour
{
    public bool setPosition;
    public Vector3 position;
    public Vector3 rotation;

    void Start() {
    }

    void Update() {
        // Requires a MoveCar on the same object.
        var car = transform.GetComponent<MoveCar>();
        if (setPosition)
        {            
            car.transform.position = position;
            car.transform.rotation = Quaternion.Euler(rotation);
        }
        else
        {
            position = car.transform.position;
            rotation = car.transform.rotation.eulerAngles;
        }
    }
}
