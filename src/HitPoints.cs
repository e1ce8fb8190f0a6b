using UnityEngine;

public class HitPoints : MonoBehaviour
{
	public float MaxHP = 100;
	public float CurHP;
	public float Quality = 1;
	public bool Invulnerable;
	public bool ShowBar;
	public int LastFrameWhenDamaged = -1;
	ModuleCore moduleCore;
	HPBar Bar;
	bool Destroyed;

	public float Factor { get { return CurHP / MaxHP; } }

	void Awake ()
	{
		moduleCore = GetComponent<ModuleCore>();
		if (CurHP <= 0) CurHP = MaxHP;
	}

	// Damage counts divided by Quality (HP is shown as CurHP x Quality); negative heals, 0 only shows the bar
	public void TakingDamage (float Amount, bool Silent, int AttackerFaction)
	{
		if (Destroyed || (Amount > 0 && Invulnerable)) return;
		if (Amount != 0)
		{
			CurHP = Mathf.Clamp(CurHP - (Amount > 0 ? Amount / Quality : Amount), 0, MaxHP);
			if (Amount > 0) LastFrameWhenDamaged = Time.frameCount;
			if (Network.isServer) PushSync();
		}
		if (!Silent && (ShowBar || (moduleCore != null && moduleCore.isMine)) && GameSettings.Global.ShowHPBarsOnDamage)
		{
			if (Bar == null)
			{
				Bar = Instantiate(HitPointsCore.Global.HPBarPrefab);
				Bar.transform.SetParent(HitPointsCore.Global.Holder, false);
				Bar.ConnectedHitPoints = this;
			}
			Bar.UpdateHP();
		}
		if (CurHP <= 0) DestroyModule();
	}

	// The module blows up and leaves a wreck holding half of the first resource it was built from
	void DestroyModule ()
	{
		if (Destroyed) return;
		Destroyed = true;
		Instantiate(ExplosionManager.Global.DefaultExplosion, transform.position, transform.rotation);
		if (moduleCore != null && !moduleCore.isDebris && moduleCore.RequiredResources.Length > 0)
		{
			Debris Wreck = Instantiate(HitPointsCore.Global.DebrisPrefab, transform.position, transform.rotation);
			Wreck.Content = new Debris.ContentResource { ID = moduleCore.RequiredResources[0].ID, Amount = Mathf.Round(moduleCore.RequiredResources[0].Amount / 2) };
			Rigidbody Root = transform.root.GetComponent<Rigidbody>();
			if (Root != null) Wreck.GetComponent<Rigidbody>().velocity = Root.GetPointVelocity(transform.position);
		}
		if (moduleCore != null) EditorSystem.Global.RemoveLocally(moduleCore);
		else Destroy(gameObject);
	}

	// Server side: sync CurHP to the peers on network ticks for two seconds after the last change
	public void PushSync ()
	{
		HitPointsSyncInvoker Invoker = GetComponent<HitPointsSyncInvoker>();
		if (Invoker == null) Invoker = gameObject.AddComponent<HitPointsSyncInvoker>();
		Invoker.hitPoints = this;
		Invoker.ResetTimer();
	}

	public void SyncHPRPC ()
	{
		NetworkView View = GetComponent<NetworkView>();
		if (View != null) View.RPC("SyncHP", RPCMode.Others, CurHP);
	}

	[RPC]
	public void SyncHP (float NewHP)
	{
		CurHP = NewHP;
		if (CurHP <= 0) DestroyModule();
	}

	public void RequestPushSync ()
	{
		GetComponent<NetworkView>().RPC("PushSyncRequest", RPCMode.Server);
	}

	[RPC]
	public void PushSyncRequest ()
	{
		PushSync();
	}
}
