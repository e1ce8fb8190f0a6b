/*
 * Holds refinery connectors, a power consumer and settings; its Update performs no work.
 */
using UnityEngine;

public class Refinery: MonoBehaviour
{
    public Connector RawOreConnector;
    public Connector OutputConnector;
    public PowerConsumer powerConsumer;

    public float Productivity;

    public int ErrorID;

	void Update () {

    }
}
