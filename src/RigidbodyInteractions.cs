/*
 * Lets a set of rigidbodies be knocked about or dropped and later put back. Start records each
 * body's world position and rotation, and Reset restores them, clears velocities and makes the
 * bodies kinematic again.
 */
using UnityEngine;
using JetBrains.Annotations;

public class RigidbodyInteractions : MonoBehaviour
{
    [SerializeField]
    Rigidbody[] _rigidbodies;

    Vector3[] _originalPositions;
    Quaternion[] _originalRotations;

    [SerializeField]
    float _boomforce = 800f;

    [JetBrains.Annotations.UsedImplicitlyAttribute]
    void Start()
    {
        _originalRotations = new Quaternion[_rigidbodies.Length];
        _originalPositions = new Vector3[_rigidbodies.Length];
        for (int i = 0; i < _rigidbodies.Length; i++)
        {
            _originalRotations[i] = _rigidbodies[i].transform.rotation;
            _originalPositions[i] = _rigidbodies[i].transform.position;
        }

        
    }

    public void AddGlobalForce(Vector3 origin, float strength = 200)
    {
        foreach (Rigidbody obj in _rigidbodies)
        {
            if (obj == null)
                continue;
            obj.isKinematic = false;
            // Every body gets the same force along (1,1,1) scaled by strength; applying it at
            // origin rather than at the centre of mass also adds torque.
            obj.AddForceAtPosition(Vector3.one * strength, origin);
        }
    }

    public void Reset()
    {
        for (int i = 0; i < _rigidbodies.Length; i++)
        {
            _rigidbodies[i].transform.rotation = _originalRotations[i];
            _rigidbodies[i].transform.position = _originalPositions[i];
            _rigidbodies[i].velocity = Vector3.zero;
            _rigidbodies[i].angularVelocity = Vector3.zero;
            // Kinematic again, so the bodies stay put until the next force or gravity call.
            _rigidbodies[i].isKinematic = true;
        }
    }

    public void UseGravityOnAll()
    {
        for (int i = 0; i < _rigidbodies.Length; i++)
        {
            _rigidbodies[i].isKinematic = false;
            _rigidbodies[i].useGravity = true;
        }
    }



}
