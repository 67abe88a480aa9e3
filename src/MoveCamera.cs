using UnityEngine;

public class MoveCamera : MonoBehaviour {

    //for moving the camera forward and back (up and down arrow keys)
	public float moveSpeed = 10f;
	
    //for rotating the camera left and right (left and right arrow keys)
	public float turnSpeed = 50f;

	void Start (){

	}

	/// <summary>
	/// Each move is scaled by Time.deltaTime, so speeds are per second whatever the frame rate.
	/// </summary>
	void Update(){
        if (Util.KeyPressed(KeyCode.UpArrow) || Util.KeyPressed(KeyCode.W))
        {
            transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
		}

        if (Util.KeyPressed(KeyCode.DownArrow) || Util.KeyPressed(KeyCode.S))
        {
            transform.Translate(-Vector3.forward * moveSpeed * Time.deltaTime);	
		}

        // A negative angle around Vector3.up turns the camera to the left.
        if (Util.KeyPressed(KeyCode.LeftArrow) || Util.KeyPressed(KeyCode.A))
        {
            transform.Rotate(Vector3.up, -turnSpeed * Time.deltaTime);
        }

        if (Util.KeyPressed(KeyCode.RightArrow) || Util.KeyPressed(KeyCode.D))
        {
            transform.Rotate(Vector3.up, turnSpeed * Time.deltaTime);
		}
	}

}
