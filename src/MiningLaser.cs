/*
 * Each physics step, this turns a laser hit on a movable asteroid into ore that goes to the main
 * command module's cargo. It reads the hit from the Laser, asks the AsteroidMineral which sector
 * was hit and how much that sector gives, and applies the cargo change only after the first
 * ModifyResource call succeeds. For the local owner it also shows a per-second rate label. If
 * cargo stays full for about a second, the laser is switched off and a notification is shown.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MiningLaser : MonoBehaviour
{
    private Laser laser;
    public float MiningRate;
    [Header("Asteroid")]
    public int MinedSector;
    public int ExtractedOre;
    public float ExtractedAmount;
    [Header("Effects")]
    public bool PlayEffect;
    private bool PlayEffectPrev;
    public ParticleSystem VisualEffect;
    private ModuleCore moduleCore;
    private PointLabel ConnectedPointLabel;

    private void Awake()
    {
        laser = GetComponent<Laser>();
        moduleCore = GetComponent<ModuleCore>();
    }

    void Start ()
    {
        // Replaces the prefab reference with a scene instance, so later steps move and play a copy
        // that stands on its own.
        VisualEffect = Instantiate(VisualEffect);
    }

    private float DisabledTimer = 0.0f;
    private float DontHaveFreeSpaceForTime = 0.0f;

	void FixedUpdate ()
    {
        // PlayEffect holds last step's value here, so Play and Stop run only when it changes. It
        // is then cleared, and a step that hits a mineral sets it again below, so each change
        // shows one step later.
        if (PlayEffectPrev != PlayEffect)
        {
            PlayEffectPrev = PlayEffect;
            if (PlayEffect == true)
            {
                VisualEffect.Play();
            }
            else
            {
                VisualEffect.Stop();
            }
        }
        PlayEffect = false;

        // DisabledTimer is the cooldown between two shutdowns caused by full cargo.
        if (DisabledTimer > 0.0f)
        {
            DisabledTimer -= Time.deltaTime;
        }

        if (laser.HitSomething == true && laser.LaserRayHit.collider != null)
        {
            AsteroidMineral Mineral = laser.LaserRayHit.collider.transform.root.GetComponent<AsteroidMineral>();
            if (Mineral != null && Mineral.Static == false)
                {
                PlayEffect = true;
                // Matches the effect's velocity to the asteroid's so the particles move along with
                // it.
                VisualEffect.GetComponent<Rigidbody>().velocity = Mineral.GetComponent<Rigidbody>().velocity;
                VisualEffect.transform.position = laser.LaserRayHit.point;
                VisualEffect.transform.LookAt(laser.LaserRayHit.point - (Mineral.transform.position - laser.LaserRayHit.point));
                VisualEffect.transform.LookAt(transform);
                MinedSector = Mineral.GetSector(laser.LaserRayHit.point);
                ExtractedOre = Mineral.Id[MinedSector];
                // The amount requested per step is MiningRate × deltaTime × min(DistanceFactor,
                // 0.5). With MiningRate 2, deltaTime 0.02 and DistanceFactor 0.8, that is 2 × 0.02
                // × 0.5 = 0.02.
                float MineralDensityForExtracting = 0.5f;
                float Distance = laser.DistanceFactor;
                if (Distance > MineralDensityForExtracting)
                {
                    Distance = MineralDensityForExtracting;
                }
                ExtractedAmount = Mineral.ExtractFromSector(MinedSector, MiningRate * Time.deltaTime * Distance);

                // An empty sector yields 0, so the step ends before cargo or labels are touched,
                // while the effect stays flagged.
                if (ExtractedAmount == 0)
                {
                    return;
                }

                string ResourceName = ResourcesList.Global.AllResources[ExtractedOre].Name;

                //Send ore to the command module
                CommandModule CommandModule = moduleCore.PartOf.GetMainCommandModule();
                if (CommandModule != null)
                {
                    CargoManager Cargo = CommandModule.GetComponent<CargoManager>();
                    // The call with true comes first, and the call with false follows only after
                    // it returns true.
                    bool ResourseModificationResult = Cargo.ModifyResource(ExtractedOre, ExtractedAmount, true);

                    if (ResourseModificationResult == false)
                    {
                        // Failing steps add up in DontHaveFreeSpaceForTime. Once at least 1 s has
                        // built up and no cooldown is running, the laser turns off, a 1 s cooldown
                        // starts and the counter resets.
                        if (DontHaveFreeSpaceForTime >= 1.0f && DisabledTimer <= 0.0f)
                        {
                            DisabledTimer = 1.0f;
                            laser.SetActive(false);
                            if (moduleCore.isMine == true)
                            {
                                NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(488), LocalizationCore.GetTextByID(489) + ": " + ResourceName, 10.0f, gameObject);
                            }
                            DontHaveFreeSpaceForTime = 0.0f;
                        }
                        // This runs after any reset, so the counter starts again from this step's
                        // deltaTime.
                        DontHaveFreeSpaceForTime += Time.deltaTime;
                        return;
                    }
                    else
                    {
                        DontHaveFreeSpaceForTime = 0.0f;
                    }

                    Cargo.ModifyResource(ExtractedOre, ExtractedAmount, false);

                    // The mining time is credited to CommandModules[0], checked for length and
                    // null. That module is looked up on its own, apart from the main command
                    // module that gets the cargo.
                    if (moduleCore.PartOf.CommandModules.Length > 0)
                    {
                        if (moduleCore.PartOf.CommandModules[0] != null)
                        {
                            moduleCore.PartOf.CommandModules[0].IncreaseMiningTime();
                        }
                    }

                    //Show how much ore was extracted
                    if (moduleCore.isMine == true)
                    {
                        // The label is created once and then reused in later steps.
                        if (ConnectedPointLabel == null)
                        {
                            ConnectedPointLabel = GameGUI.Global.CreatePointLabel();
                        }
                        ConnectedPointLabel.Position = transform.position;
                        // This turns the per-step amount back into a rate: 0.02 extracted over
                        // 0.02 s shows as "1 / s", rounded to two decimals.
                        float RatePerSecond = ExtractedAmount / Time.deltaTime;
                        ConnectedPointLabel.SetText(ResourceName + " " + Math.Round(RatePerSecond, 2) + " / s");
                        ConnectedPointLabel.TextLabel.color = ResourcesList.Global.AllResources[ExtractedOre].color;
                    }
                }
            }
        }
    }

}
