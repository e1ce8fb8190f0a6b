/*
 * Stress-test helpers. They clone the active ship into a 10 by 10 grid, strip joints, connectors,
 * radars or module components from every active object, aim AI movement at each command module, or
 * spawn root prefabs loaded with box colliders. Update is empty, so nothing here runs by itself.
 */
using UnityEngine;

public class PerformanceTester : MonoBehaviour
{

    public Transform RootPrefab;
    public Transform ObjectPrefab;
    public int AmountObjects;
    public int LoopSizeOfSubobjects;

    void Update()
    {

    }

    void MassActiveShip()
    {
        if (ShipSwitcher.Global.ActiveShipCore != null)
        {
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    Transform Obj = ShipSwitcher.Global.ActiveShipCore.transform;

                    // Grid cells are 10 units apart and start 10 units off on x and z, so i=2, j=3
                    // lands at +30, +40 from the ship.
                    Vector3 Pos = Obj.position + new Vector3(i * 10, 0, j * 10) + new Vector3(10, 0, 10);
                    Quaternion Rot = Quaternion.Euler(0, Random.Range(0, 360), 0);
                    Transform New = Instantiate(Obj, Pos, Rot);
                    AutoStartOrbiting.ApplyForce(New.GetComponent<Rigidbody>());

                    // The clone's OrbitTrajectory is removed after the orbit force has been
                    // applied.
                    Destroy(New.GetComponent<OrbitTrajectory>());

                    ObjectID[] Ids = New.GetComponentsInChildren<ObjectID>();
                    foreach (ObjectID Id in Ids)
                    {
                        // Each ObjectID in the clone gets a new ID instead of the value copied
                        // from the original ship. View IDs are reallocated once, after the whole
                        // grid exists.
                        Id.AllocateNewID();
                    }
                }
            }

            GameManager.Global.ReallocateViewID();
        }
    }

    void DestroyAllModuleJoints()
    {
        // FindObjectsOfType runs again on every pass; because Destroy is deferred to the end of
        // the frame, the count stays the same throughout the loop.
        for (int i = 0; i < FindObjectsOfType<ModuleJoint>().Length; i++)
            Destroy(FindObjectsOfType<ModuleJoint>()[i]);
    }

    void SetMovementTargetForAll()
    {
        // Calls TestAI once per command module, passing the current selection and that module's
        // transform.
        for (int i = 0; i < FindObjectsOfType<CommandModule>().Length; i++)
            TestAI.Global.SetMovementTargetForShip(SelectionManager.Selected, FindObjectsOfType<CommandModule>()[i].transform);
    }

    void DestroyAllConnectorsAndRadars()
    {
        for (int i = 0; i < FindObjectsOfType<Connector>().Length; i++)
            Destroy(FindObjectsOfType<Connector>()[i]);

        for (int i = 0; i < FindObjectsOfType<Radar>().Length; i++)
            Destroy(FindObjectsOfType<Radar>()[i]);

        for (int i = 0; i < FindObjectsOfType<VisibleOnRadar>().Length; i++)
            Destroy(FindObjectsOfType<VisibleOnRadar>()[i]);
    }

    void DestroyAllModuleComponents()
    {
        for (int i = 0; i < FindObjectsOfType<Storage>().Length; i++)
            Destroy(FindObjectsOfType<Storage>()[i]);

        for (int i = 0; i < FindObjectsOfType<ModuleCore>().Length; i++)
            Destroy(FindObjectsOfType<ModuleCore>()[i]);

        for (int i = 0; i < FindObjectsOfType<ModuleJoint>().Length; i++)
            Destroy(FindObjectsOfType<ModuleJoint>()[i]);

        for (int i = 0; i < FindObjectsOfType<HitPoints>().Length; i++)
            Destroy(FindObjectsOfType<HitPoints>()[i]);
    }

    public void CreateTestThings()
    {
        for (int i = 0; i < AmountObjects; i++)
        {
            // Roots line up along x from 3000, 10 units apart, so i=3 is at 3030.
            Vector3 Origin = new Vector3(3000,0,0);
            Vector3 Pos = Origin + new Vector3(10, 0, 0) * i;
            Transform New = Instantiate(RootPrefab, Pos, Quaternion.identity);

            for (int j = 0; j < LoopSizeOfSubobjects; j++)
            {
                for (int k = 0; k < LoopSizeOfSubobjects; k++)
                {
                    // Adds LoopSizeOfSubobjects squared box colliders to the root itself, so 4
                    // gives 16; no child objects are created.
                    New.gameObject.AddComponent<BoxCollider>();
                }
            }
        }

    }
}
