/*
 * Fires a hook body from the front of this module and ties it to the ship's root rigidbody through
 * the hook's configurable joint. While a hook is out, holding U shortens the joint's linear limit
 * and holding J lengthens it.
 */
using UnityEngine;

public class GrapplingHook : MonoBehaviour
{
    public float EjectionVelocity;
    public Hook HookPrefab;
    public bool HookEjected;
    public Hook DeployedHook;
    public float MaxLength;

    void Update()
    {
        if (DeployedHook == null) return;
        if (Input.GetKey(KeyCode.U) == true)
        {
            SoftJointLimit _linearLimit = DeployedHook.configurableJoint.linearLimit;

            // Shortens by one unit per second held, never below zero.
            _linearLimit.limit = Mathf.Max(0, _linearLimit.limit - Time.deltaTime);

            DeployedHook.configurableJoint.linearLimit = _linearLimit;
        }
        if (Input.GetKey(KeyCode.J) == true)
        {
            SoftJointLimit _linearLimit = DeployedHook.configurableJoint.linearLimit;

            float _newValue = _linearLimit.limit + Time.deltaTime;
            // Lengthens at the same rate but stops at MaxLength.
            if (_newValue <= MaxLength)
            {
                _linearLimit.limit = _newValue;
            } else
            {
                _linearLimit.limit = MaxLength;
            }

            DeployedHook.configurableJoint.linearLimit = _linearLimit;
        } 
    }

    public void Fire()
    {
        if (!HookEjected)
        {
            HookEjected = true;
            Vector3 spawnPoint = transform.position + transform.forward;
            DeployedHook = Instantiate(HookPrefab, spawnPoint, transform.rotation);
            // The hook starts with the ship's own velocity at the spawn point, including spin,
            // plus the ejection speed forward, so a moving ship does not leave it behind.
            DeployedHook.GetComponent<Rigidbody>().velocity = transform.root.GetComponent<Rigidbody>().GetPointVelocity(spawnPoint) + transform.forward * EjectionVelocity;
            DeployedHook.ConnectedGrapplingHook = this;
            DeployedHook.configurableJoint.connectedBody = transform.root.GetComponent<Rigidbody>();
            // The rope end is anchored at this module's position, expressed in the root's local
            // space.
            DeployedHook.configurableJoint.connectedAnchor = transform.root.InverseTransformPoint(transform.position);
        }
    }

    private void OnDestroy()
    {
        if (HookEjected)
        {
            Destroy(DeployedHook.configurableJoint);
            Destroy(DeployedHook.gameObject);
        }
    }
}
