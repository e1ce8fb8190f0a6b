using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates or removes an object's screen icon each frame, based on the radars that see it.
/// </summary>
public class VisibleOnRadar : MonoBehaviour
{
    public List<Radar> OnRadars = new List<Radar> ();
    public ObjectIcon ConnectedIcon;
    public bool ForRadar = true;
    private ShipCore shipCore;

    private void Start()
    {
        shipCore = GetComponent<ShipCore>();
    }

    private void Update ()
    {
        // Определение видимости
        bool ToShow = false;
        if (ForRadar)
        {
            for (int i = 0 ; i < OnRadars.Count ; i ++)
            {
                // Если радар уничтожен
                if (OnRadars[i] == null)
                {
                    // Removing while iterating forward skips the next element this frame; it is
                    // checked again on a later frame.
                    OnRadars.RemoveAt (i);
                    continue;
                }
                // Only a powered radar owned by the local player makes the object visible here.
                if (OnRadars[i].Powered && OnRadars[i].moduleCore.isMine)
                {
                    ToShow = true;
                }
            }
            // Если радаров нет, то объект больше не рассчитывается на показ
            if (OnRadars.Count == 0)
            {
                // Destroy is deferred, so the rest of this Update still runs and clears the icon.
                Destroy(this);
                #region Для большого корабля

                bool IsMine = false;

                ShipCore ShipCore = GetComponent<ShipCore>();
                if (ShipCore != null)
                {
                    IsMine = ShipCore.ConsistOfModules[0].isMine;
                }

                #endregion

                if (!IsMine)
                {
                    // Чтобы больше точно не появлялся
                    SetVisibility(false);
                }
            }
        }
        else
        {
            ToShow = true;
        }

        // Эта часть работает на всех, поскольку всем нужно видеть ShipCore огромного корабля, даже если это главный модуль
        if (shipCore != null && shipCore.ConsistOfModules[0].isMine)
        {
            ToShow = false;
        }

        // Работа с иконкой на радаре
        if (ToShow)
        {
            // Отображение иконки
            if (ConnectedIcon == null)
            {
                ConnectedIcon = ObjectIconRenderer.Global.CreateIconFor(this);
                if (!ForRadar)
                {
                    ConnectedIcon.transform.SetParent(ObjectIconRenderer.Global.ObjectIconsHolder, false);
                }
            }
        }
        else
        {
            // Отчищение иконки
            if (ConnectedIcon != null)
            {
                Destroy(ConnectedIcon.gameObject);
                ConnectedIcon = null;
            }
        }
    }

    /// <summary>
    /// A ShipCore changes every module it consists of; otherwise a ModuleCore, if the object has
    /// one (large asteroids have none and always show).
    /// </summary>
    public void SetVisibility(bool NewState)
    {
        ShipCore shipCore = GetComponent<ShipCore>();
        if (shipCore != null)
        {
            foreach (ModuleCore ModuleCore in shipCore.ConsistOfModules)
            {
                ModuleCore.SetVisibility(NewState);
            }
        }
        else
        {
            ModuleCore moduleCore = GetComponent<ModuleCore>();
            if (moduleCore != null) moduleCore.SetVisibility(NewState);
        }
    }
}
