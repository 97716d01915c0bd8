/*
 * Plays a particle effect when something enters this object's area, and turns the effect to face
 * the object's direction at Awake. A collision from a layer in effectTriggerMask plays the effect
 * and a sound once. A trigger collider whose ObjectGlobalInfo type matches globalType plays it
 * while no Player-tagged collider is inside.
 */
using UnityEngine;

public class EffectTrigger : MonoBehaviour
{
    public ParticleSystem myParticle;           //特效预设
    public LayerMask effectTriggerMask;         //可以触发特效的物体层级
    public Gval.GLOBALTYPE globalType;         //可以触发特效的物体类型
    public float spriteAngleForward;           //贴图初始朝向,逆时针为正方向

    private bool playerInArea=false;
    private bool triggered = false;
    public bool automaticRotate = true;

    void Awake()
    {
        //自动让特效和物体方向一致
        if (myParticle != null&&automaticRotate)
        {
            Vector3 temp=myParticle.transform.forward;
            // Heading of the particle's forward in the XZ plane, counterclockwise from +X: forward
            // (0,0,1) gives 90, so spriteAngleForward 0 yields -90 degrees, stored as -π/2
            // radians.
            float deg = Mathf.Atan2(temp.z, temp.x) * Mathf.Rad2Deg;
            float relativeDeg = spriteAngleForward - deg;
            myParticle.startRotation = relativeDeg * Mathf.Deg2Rad;
        }

    }
    
    void Start()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Layer 8 tests bit 256 of the mask. Since triggered is never reset, collisions fire at
        // most once.
        if((effectTriggerMask.value&(1<<collision.gameObject.layer))==0|| triggered==true)
        {
            return;
        }

        triggered = true;
        //触发特效
        if (myParticle != null)
        {
            myParticle.Play();
            GloFu.playAudioInSpot(this.transform.position, ResLoad.instance.returnAudioFile(ResLoad.SOUNDEFFCLIPS.game_ambient_birds), 1f);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        //触发特效
        if (col.transform.CompareTag("Player"))
        {
            playerInArea = true;
        }
        else if(!playerInArea)
        {
            ObjectGlobalInfo objInfo= col.transform.GetComponent<ObjectGlobalInfo>();
            if(objInfo!=null&& objInfo.globalType==globalType&&myParticle!=null)
            {
                myParticle.Play();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.CompareTag("Player"))
        {
            playerInArea = false;
        }
    }
}
