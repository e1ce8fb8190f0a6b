/*
 * Base class for ship weapons. It provides an overridable Fire, a projectile speed lookup, and
 * save and load of the module the weapon is attached to, along with the laser's state. Save writes
 * a two-element array of the attach ID and the laser data. Load accepts that array or a bare int.
 * AttachToConnectedID runs after Load and reattaches the weapon through the target module's
 * WeaponJoint.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Weapon : MonoBehaviour
{
    public bool Firing = false;
    public float DPS;
    public int AttachedToID;
    public float Quality = 1.0f;

    public Cannon cannon;
    public Laser laser;

    public virtual void Fire()
    {

    }

    public float GetProjectileVelocity()
    {
        if (cannon != null)
        {
            return cannon.ProjectileVelocity;
        }
        // A weapon without a cannon reports a projectile speed of 1000000.
        return 1000000.0f;
    }

    public object Save()
    {
        if (DebugCore.Global.LogSaveLoad == true)
        {
            Debug.Log("Weapon save", gameObject);
        }

        if (DebugCore.Global.LogSaveLoad == true)
        {
            Debug.Log("Weapon have laser: " + laser, gameObject);
        }

        object[] data = new object[2];

        //Attached
        int id = -1;
        WeaponJoint WJ = GetComponentInParent<WeaponJoint>();
        if (WJ != null)
        {
            // The saved ID is the ObjectID of the module that owns the WeaponJoint. It stays -1
            // when no joint is found above.
            id = WJ.GetComponentInParent<ModuleCore>().GetComponent<ObjectID>().ID;
        }
        data[0] = id;

        if (laser != null)
        {
            // Without a laser, data[1] is left null.
            data[1] = laser.Save();
        }

        return data;
    }

    public void Load(object Data)
    {
        // A bare int is taken as the attach ID only, and no laser state is loaded.
        if (Data.GetType() == typeof(int))
        {            
            AttachedToID = (int)Data;
        }
        else
        {
            object[] data = (object[])Data;
            AttachedToID = (int)data[0];

            if (laser != null)
            {
                laser.Load((object[])data[1]);
            }
        }
    }

    public void AttachToConnectedID()
    {
        if (AttachedToID != -1)
        {
            // The search covers only objects under this weapon's own root.
            ModuleCore OtherCore = GameUtility.GetObjParamWithID(transform.root, AttachedToID);
            if (OtherCore != null)
            {
                Transform ThisModuleTransform = GetComponentInParent<ModuleCore>().transform;
                OtherCore.GetComponentInChildren<WeaponJoint>().Attach(ThisModuleTransform);
            }
            else
            {
                Debug.LogError("Weapon can't find his WeaponJoint with ID: " + AttachedToID, gameObject);
            }
        }
    }
}
