/*
 * Runs a timed production cycle that takes resources from connected input storages and puts
 * results into connected output storages. Each frame, Update checks without changing anything that
 * every input can supply its amount and every output can take its amount. If all checks pass, it
 * draws power and advances Timer by the power satisfaction. When Timer reaches TimeNeeded, the
 * server broadcasts CompleteProductionRPC, and every peer applies the same removals and additions
 * and restarts the timer. Activation is also broadcast, and only the Active flag is saved.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ProductionFacility: MonoBehaviour
{
	/// <summary>
	/// Consumes and ConsumesAmount are parallel arrays matched by index, and so are Produce and
	/// ProduceAmount.
	/// </summary>
	public Connector[] Consumes;
	public float[] ConsumesAmount;

	public Connector[] Produce;
	public float[] ProduceAmount;

	PowerConsumer powerConsumer;

	ModuleInterface moduleInterface;
	[HideInInspector]
	public ModuleCore moduleCore;

	public bool Active;
	
	public float TimeNeeded;
	public float Timer;
	bool TimeCooldown;

	public bool ExternalCondition=true;

	void Awake()
	{
		moduleInterface=GetComponent<ModuleInterface> ();

		moduleCore = GetComponent<ModuleCore> ();
		powerConsumer=GetComponent<PowerConsumer>();
	}
	void Start()
	{
		// Display rows list inputs first, outputs next and the production time last. Example: two
		// inputs and one output give four rows, at indices 0–1, 2 and 3.
		moduleInterface.InitializeArray (Consumes.Length + Produce.Length + 1);

		for(int i=0;i<Consumes.Length;i++)
		{
			moduleInterface.Values[i].Name=LocalizationCore.GetTextByID(731)+" "+
				ResourcesList.Global.AllResources[Consumes[i].DesiredElement].Name;
			moduleInterface.Values[i].OutputValue=ConsumesAmount[i].ToString();
		}
		for(int i=0;i<Produce.Length;i++)
		{
			moduleInterface.Values[Consumes.Length+i].Name=LocalizationCore.GetTextByID(732)+" "+
				ResourcesList.Global.AllResources[Produce[i].DesiredElement].Name;
			moduleInterface.Values[Consumes.Length+i].OutputValue=ProduceAmount[i].ToString();
		}

		moduleInterface.Values [Consumes.Length + Produce.Length].Name = LocalizationCore.GetTextByID (739);
		moduleInterface.Values [Consumes.Length + Produce.Length].OutputValue = TimeNeeded.ToString () + " " + LocalizationCore.GetTextByID (592);
	}

	public void SetActive(bool NewValue)
	{
		GetComponent<NetworkView> ().RPC ("SetActiveRPC", RPCMode.All, NewValue);
	}
	[RPC]
	public void SetActiveRPC(bool NewValue)
	{
		Active = NewValue;
		// Switching off discards the progress made so far.
		if (Active == false)
			Timer = 0;
	}

	void Update()
	{
		// Power demand is cleared every frame and raised again only while all checks pass, so an
		// idle or blocked facility draws no power.
		powerConsumer.PowerLevel = 0;

		if (Active == false)
			return;

				bool CanContinue=true;

				// Passing false as the last argument makes Storage.Modify only test whether the
				// amount can be removed. Nothing is taken until CompleteProductionRPC runs.
				for(int i=0; i<Consumes.Length; i++)
				{

					string ResourceName = ResourcesList.Global.AllResources[Consumes[i].DesiredElement].Name;
					
					if(Consumes[i].ConnectedTo == null)
					{
						moduleCore.SetWarningText(LocalizationCore.GetTextByID(702)+": "+ResourceName);
						CanContinue=false;
						continue;
					} 
					else
					if(Consumes[i].ConnectedTo.Modify(Consumes[i].DesiredElement, -ConsumesAmount[i], false)==false)
					{
						moduleCore.SetWarningText(LocalizationCore.GetTextByID(701)+": "+ResourceName);
						CanContinue=false;
					}
				}


				bool CanContinue2=true;
				
				for(int i=0; i<Produce.Length; i++)
				{
					string ResourceName = ResourcesList.Global.AllResources[Produce[i].DesiredElement].Name;
		
					if(Produce[i].ConnectedTo == null)
					{
						moduleCore.SetWarningText(LocalizationCore.GetTextByID(702)+": "+ResourceName);
					}
					
					if(Produce[i].ConnectedTo == null || 
					   Produce[i].ConnectedTo.Modify(Produce[i].DesiredElement, ProduceAmount[i], false)==false)
					{
						CanContinue2=false;
						continue;
					} 
				}


		TimeCooldown = false;
		if (CanContinue == true && CanContinue2==true && ExternalCondition == true) {
			powerConsumer.PowerLevel=1f;
			// With Satisfaction 0.5, a TimeNeeded of 10 takes about 20 seconds of frames.
			Timer += Time.deltaTime*powerConsumer.Satisfaction;
			if (Timer >= TimeNeeded)
				TimeCooldown = true;
		}


		if (Network.isServer && CanContinue == true && CanContinue2==true && ExternalCondition == true && TimeCooldown == true) {
			CompleteProduction();
		}


	}
	void CompleteProduction()
	{
		GetComponent<NetworkView> ().RPC ("CompleteProductionRPC", RPCMode.All);
	}
	[RPC]
	void CompleteProductionRPC()
	{
		for(int i=0; i<Consumes.Length; i++)
		{	
			Consumes[i].ConnectedTo.Modify(Consumes[i].DesiredElement, -ConsumesAmount[i],true);
		}

		for(int i=0; i<Produce.Length; i++)
		{	
			Produce[i].ConnectedTo.Modify(Produce[i].DesiredElement, ProduceAmount[i],true);
		}

		Timer = 0;
		TimeCooldown = false;
	}

	public object Save()
	{
		object[] SaveData = new object[1];
		SaveData [0] = Active;
		return SaveData;
	}

	public void Load(object Data)
	{
		object[] LoadData = (object[])Data;
		if (LoadData.Length > 0)
			Active = (bool)LoadData [0];
	}
}
