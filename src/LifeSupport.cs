/*
 * Holds supplied-people counts and power figures as fields; its Update is empty.
 */
using UnityEngine;

public class LifeSupport : MonoBehaviour
{
    public int CurSuppliedPeople;
    public int MaxSuppliedPeople;
    public float PowerConsumption;
    public PowerConsumer powerConsumer;

    void Update()
    {
    }
}
