using UnityEngine;
/// <summary>
/// This class is responisible of the wheel connections and animations. 
/// Note that the position and the Transform of the wheels are modified HERE, 
/// not in the Wheel Collider component of the wheel.
/// </summary>
public class WheelCar : MonoBehaviour
{
    public WheelCollider rearWheel1;
    public WheelCollider rearWheel2;
    public WheelCollider frontWheel1;
    public WheelCollider frontWheel2;

    public Transform wheelFL;
    public Transform wheelFR;
    public Transform wheelRL;
    public Transform wheelRR;

    
    private void Start() {
    }

    /// <summary>
    /// Wheel meshes are moved to match their colliders every rendered frame, so the visuals follow
    /// the physics rather than driving it.
    /// </summary>
    private void Update() {
        virar(wheelRL, rearWheel1, 1);
        virar(wheelRR, rearWheel2, -1);
        virar(wheelFL, frontWheel1, 1);
        virar(wheelFR, frontWheel2, -1);
    }
    

    /// <summary>
    /// Copies the collider's world pose, including suspension travel and spin, onto the mesh
    /// transform.
    /// </summary>
    private void virar(Transform objeto, WheelCollider wheel, int fat) {
        Vector3 posicaoRoda;
        Quaternion rotacaoRoda;
        wheel.GetWorldPose(out posicaoRoda, out rotacaoRoda);
        objeto.position = posicaoRoda;
        objeto.rotation = rotacaoRoda;
    }

    
    private void virarOld() {
    }

    private void FixedUpdate() {
    }

    private void testaTodasNoChao() {
        if (testaEhChao(rearWheel1) || testaEhChao(rearWheel2) || testaEhChao(frontWheel1) || testaEhChao(frontWheel2)) {
        }
    }

    /// <summary>
    /// True while the wheel is touching any collider.
    /// </summary>
    bool testaEhChao(WheelCollider wheel) {
        WheelHit hit;
        if (wheel.GetGroundHit(out hit)) {
            return true;
        }
        return false;
    }

}
