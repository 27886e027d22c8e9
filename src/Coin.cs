/*
 * Controls a coin that sits on a wheel and splits in two. SpawnCoin prepares a pooled coin: it
 * caches the collider on first use, zeroes rotation and child poses, and freezes the parts as
 * kinematic triggers. Down lets the parts fall when the wheel breaks. Cut turns the coin toward a
 * transform, pushes its two halves apart and detaches it to the pool. SpawnCoin must run before
 * Down or Cut, since only SpawnCoin assigns the collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    Collider collider;
    [SerializeField] AudioSource _audioSource;
    [SerializeField] List<Rigidbody> _Part;
    [SerializeField] List<MeshCollider> meshColliders;
    public void Down()
    {
        foreach (MeshCollider meshCollider in meshColliders)
        {
            // Mesh colliders stay triggers, so falling parts pass through other geometry.
            meshCollider.isTrigger = true;
        }
        collider.enabled = false;
        foreach(Rigidbody _rig in _Part)
        {
            _rig.isKinematic=false;
        }
    }
    public void SpawnCoin()
    {
        if(collider==null)
            collider=GetComponent<Collider>();
        transform.localEulerAngles=Vector3.zero;
        collider.enabled=true;
        collider.isTrigger = true;
        foreach(Rigidbody _rig in _Part)
        {
            _rig.isKinematic=true;
        }
        foreach(MeshCollider meshCollider in meshColliders)
        {
            meshCollider.isTrigger=true;
        }
        for(int i=0;i<transform.childCount;i++)
        {
            // Every child gets the same rest pose, undoing any scatter from an earlier cut.
            transform.GetChild(i).transform.localPosition=Vector3.zero;
            transform.GetChild(i).transform.localEulerAngles=new Vector3(0,-90,90);
        }

    }
    public void Cut(Transform transf)
    {
        Vector3 dir=(transf.position-transform.position).normalized;
        transform.rotation=Quaternion.LookRotation(dir);
        // Cut needs at least two entries in _Part.
        float temp=Random.Range(-1f,1.1f);
        foreach(Rigidbody _rig in _Part)
        {
            _rig.isKinematic=false;
        }
        // Only the x and y of the direction are used. For example, dir (0.6, 0, 0.8) becomes (3,
        // 0, 0), so the halves separate sideways with no push along z.
        Vector3 normal=new Vector3(dir.x*5,dir.y*5);
        _Part[0].AddForce(-normal, ForceMode.Impulse);
        _Part[1].AddForce(normal, ForceMode.Impulse);
        // The two halves get spin ranges of opposite sign about the y axis, so they turn in
        // opposite directions.
        _Part[0].angularVelocity=new Vector3(0,Random.Range(0f,5f));
        _Part[1].angularVelocity=new Vector3(0,Random.Range(0f,-5f));
        if(Func.instance.Sound==1)
        {
            _audioSource.Play();
        }

        // Reparenting to the pool lets the halves fly free of the spinning wheel; the disabled
        // collider stops a second cut.
        transform.SetParent(ObjectPool._instance.transform);
        collider.enabled=false;
    }
}
