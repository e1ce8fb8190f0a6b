/*
 * Runs credit trades for the local faction. A purchase goes through TryToBuyOnCost, which asks
 * ExtractMoney to deduct the cost and shows the player any shortfall, and the goods are added or
 * crew requested only if that succeeds. Selling works the other way, passing a negative amount so
 * that credits rise.
 */
using UnityEngine;

public class SimpleTrader : MonoBehaviour
{
    public void BuyFood(int Amount, PartsStorage InStorage)
    {
        // Each unit of food costs 20, so 3 units cost 60.
        float Cost = Amount * 20.0f;

        if (TryToBuyOnCost(Cost) == true)
        {
            InStorage.Add(12, Amount, true);
        }

    }
    public void BuyRocket(int Amount, PartsStorage InStorage)
    {
        float Cost = Amount * 40.0f;

        if (TryToBuyOnCost(Cost))
        {
            InStorage.Add(13, Amount, true);
        }
    }

    public void Sell(Storage FromStorage)
    {
        // The value is read before Eject runs; at 6 credits per unit of ContentVolume, a volume of
        // 10 sells for 60, passed as -60 so ExtractMoney adds it.
        float Value = GetValueOfStorage(FromStorage);
        FromStorage.Eject();
        ExtractMoney(GameManager.Global.MyFactionID, -Value);
    }

    public void HireCrew(CrewModule crewModule)
    {
        if (TryToBuyOnCost(500.0f) == true)
        {
            CrewCore.Global.RequestForNewCrewMember(crewModule, -1, GameManager.Global.MyFactionID);
        }
    }
    public float GetValueOfStorage(Storage storage)
    {
        return storage.ContentVolume * 6.0f;
    }

    public bool TryToBuyOnCost(float Cost)
    {
        // A non-zero result is the shortfall: with 15 credits and a cost of 20 this returns 5,
        // nothing is deducted, and the shortfall is shown.
        float MissingCredits = ExtractMoney(GameManager.Global.MyFactionID, Cost);
        if (MissingCredits == 0.0f)
        {
            return true;
        }
        else //If there are Missing credits, shows this message to the player:
        {
            NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(224), MissingCredits.ToString());
            return false;
        }
    }

    public float ExtractMoney(int FactionID, float Amount, bool CheckMode = false)
    {
        // The check reads the local GameManager credit total, and FactionID is used only in the
        // SetCredits RPC.
        if (GameManager.Global.Credits >= Amount)
        {
            //If NOT check mode, it removes Credits too
            if (CheckMode == false)
            {
                Debug.Log("Prev Credits: " + GameManager.Global.Credits);

                //Subtracts credits
                GameManager.Global.Credits -= Amount;

                Debug.Log("New Credits: " + GameManager.Global.Credits);
                // Every peer, this one included, receives SetCredits with the negated amount for
                // the faction.
                PlayersDatabase.Global.GetComponent<NetworkView>().RPC("SetCredits", RPCMode.All, FactionID, -Amount);
            }

            //Returns 0, because there are not missing Credits
            return 0.0f;
        }
        else
        {
            //Return the amount that cannot be extracted.
            return Amount - GameManager.Global.Credits;
        }
    }
}
