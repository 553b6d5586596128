/*
 * Base behaviour for ground vehicles. It measures the vehicle from its colliders to place the
 * follow camera and an aim point, paints the body, runs the police siren, and assigns doors to
 * passengers getting in and out. Awake sizes the passenger lists and registers the siren audio.
 * Start subscribes to the life control's BeforeDeath event, so passengers die with the vehicle,
 * then applies a random colour followed by a special colour. Doors are indexed by seat, so the
 * Doors array needs at least Seats entries for NPC boarding and at least two for the player.
 */
using Maps;
using UnityEngine;

public abstract class GroundVehDetails : VehicleDetails
{
    /// <summary>
    /// Seat count; it sets the capacity of both passenger lists in Awake and caps how many NPCs
    /// GetEntrance will seat.
    /// </summary>
    public int Seats = 4;

    public MeshRenderer ModelRenderer;
    public Transform RootDoors;
    public Transform[] Doors;

    public bool Police;
    /// <summary>
    /// Shared by every instance and built once, in the first Awake that finds it empty;
    /// StaticData.RUL chooses the text at that moment.
    /// </summary>
    private static string[] message;
    public Flasher PoliceFlasher;

    public event System.Action<bool> OnChangeChasePlayer;

    /// <summary>
    /// Set once any colour method gets past the m_ChangeColor check, even when no colour was found,
    /// which stops Start from applying a random colour over it.
    /// </summary>
    private bool InitColor;

    public bool IsSpecialColor;
    public int SpecialColor;

    /// <summary>
    /// Master switch: while false, every colour method returns before touching the material or
    /// InitColor.
    /// </summary>
    [SerializeField] private bool m_ChangeColor = false;
    [SerializeField] private Transform selfAimPoint;

    public void ActiveMiniMapIcon(bool state)
    {
        if (PoliceFlasher.MapObj != null)
        {
            PoliceFlasher.MapObj.enabled = state;
        }
    }

    public void ActivePoliceFlasher(bool state)
    {
        // Acts only on a state change; while this component is inactive or disabled the siren is
        // forced off instead, so a request to turn it on there leaves IsActive false.
        if (PoliceFlasher != null)
        {
            if (PoliceFlasher.IsActive != state)
            {
                if (isActiveAndEnabled)
                {
                    PoliceFlasher.ActiveFlasher(state);
                }
                else
                {
                    PoliceFlasher.ActiveFlasher(false);
                }
                
            }
        }

    }
    public override void SetIgnoreCollider(Collider cld, bool ignore = true)
    {
        if (cld == null)
        {
            return;
        }
        // Includes inactive children, and passing ignore as false restores collisions for every
        // pair.
        var clds = GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < clds.Length; i++)
        {
            Physics.IgnoreCollision(cld, clds[i], ignore);
        }
    }

    /// <summary>
    /// Same measurement as GetFullSizeByColliders, limited to active colliders, with triggers
    /// always skipped and the bounds also anchored at the origin.
    /// </summary>
    public Bounds VehicleSize(Transform vehT)
    {
        var rot = vehT.rotation;
        var pos = vehT.position;
        vehT.rotation = TransUtil.RotZero;
        vehT.position = TransUtil.V3Zero;
        Bounds bnds = new Bounds(TransUtil.V3Zero, TransUtil.V3Zero);
        var clds = vehT.GetComponentsInChildren<Collider>();
        for (int i = clds.Length - 1; i >= 0; i--)
        {
            if(clds[i].isTrigger)
                continue;
            bnds.Encapsulate(clds[i].bounds);
        }
        vehT.rotation = rot;
        vehT.position = pos;
        return bnds;
    }

    public override void SetRandomColor()
    {
        if (!m_ChangeColor)
        {
            return;
        }
        Color col;
        // Looks up a random colour for this vehicle's type and ID; when none is found, the current
        // paint stays.
        if (VehiclesMiscStaticData.GetRandomColorVehicleByID(ID.Type, ID.ID, out col))
        {
            ChangeColor(col);
        }
        InitColor = true;
    }

    private void ChangeColor(Color color)
    {
        if (ModelRenderer != null)
        {
            // Renderer.material returns this renderer's own material instance, so only this
            // vehicle changes colour.
            ModelRenderer.material.color = color;
        }
    }

    public override void SetSpecialColor(int id)
    {
        if (!m_ChangeColor)
        {
            return;
        }
        Color col;
        // The id picks one of this vehicle type's colours; an unknown id leaves the paint
        // unchanged.
        if (VehiclesMiscStaticData.GetColorVehicleByID(ID.Type, ID.ID, id, out col))
        {
            ChangeColor(col);
        }
        InitColor = true;
    }

    public override void SetColor(Color color)
    {
        if (!m_ChangeColor)
        {
            return;
        }
        // The given colour is only applied to vehicle IDs that VehiclesMiscStaticData marks as
        // colourable.
        if (VehiclesMiscStaticData.IsColorByID(ID.Type, ID.ID))
        {
            ChangeColor(color);
        }
        InitColor = true;
    }

    protected virtual void Awake()
    {
        if (message == null || message.Length == 0)
        {
            message = new string[] { StaticData.RUL ? "Дверь заблокирована" : "The door is locked" };
        }
        thisVehInfo = GetComponent<VehicleInfo>();
        m_Passengers = new System.Collections.Generic.List<PassengerInfo>(Seats);
        QueuePassengers = new System.Collections.Generic.List<PassengerInfo>(Seats);
        if (ModelRenderer)
        {
            // The cached material is the renderer's own instance, the same one ChangeColor later
            // recolours.
            ModelMaterial = ModelRenderer.material;
        }
        var thisT = thisVehInfo.transform;
        if (thisVehInfo != null)
        {
            // A CollidersControl list limits sizing to its colliders; otherwise all active
            // non-trigger child colliders are measured.
            if (thisVehInfo.CollidersControl != null)
            {
                SizeVeh = thisT.GetFullSizeByColliders(thisVehInfo.CollidersControl.GetListComponents()).size;
            }
            else
            {
                SizeVeh = thisT.GetFullSizeByColliders(true, false).size;
            }
        }
        //позиция камеры от машины если в префабе не указанна
        var centerT = SizeVeh.y * 0.5f;
        if (CameraPosition == Vector3.zero)
        {
            // Only a zero CameraPosition is replaced: for SizeVeh (2, 1.5, 4) the camera goes to
            // (0, 1, -7), behind the vehicle and half a unit below its top.
            CameraPosition = new Vector3(0, SizeVeh.y - 0.5f, -5.0f - SizeVeh.z * 0.5f);
        }
        //если в префабе нет точки прицеливания, то автоматом проставим ее на уровне головы машины
        if (selfAimPoint == null)
        {
            // With a measured height of 1.5, the aim point goes 0.75 above the vehicle's pivot.
            AddAimPoint(thisT.position + TransUtil.V3Up * centerT);
        }
        else
        {
            AddAimPoint(selfAimPoint.position);
        }

        // Only police vehicles register the siren audio, and OnDestroy unregisters it under the
        // same check.
        if (Police)
        {
            PoliceFlasher.InitSource(true);
        }
    }
	
	protected override void Disable()
    {
        // Turns off the lights, the sound and the minimap marker when the vehicle is disabled.
        if (Police)
        {
            PoliceFlasher.ActiveFlasher(false);
        }
    }
	
    private void OnDestroy()
    {
        if (Police)
        {
            PoliceFlasher.InitSource(false);
        }
    }

    //функция добавления точки прицеливания вручную. только для локального использования
    private void AddAimPoint(Vector3 pos)
    {
        // An existing AimPoint child is kept as it is and pos is ignored; a new one is parented
        // with its world position preserved.
        var tmp = TransformExtensions.FindAimTF(transform, "AimPoint");
        //точка не найдена. создаем
        if (tmp == null)
        {
            var gitTmp = new GameObject("AimPoint");
            tmp = gitTmp.transform;
            tmp.SetParent(transform, true);
            tmp.position = pos;
        }
    }

    private void IfDeath(object source, DeathArgs args)
    {
        KillAllPassengers(args);
    }

    private void Start()
    {
        // BeforeDeath forwards its arguments to KillAllPassengers.
        thisVehInfo.LifeControl.BeforeDeath += IfDeath;
        // A colour set before Start through SetColor or SetSpecialColor is kept, while the special
        // colour below still overrides a random one.
        if (!InitColor) 
        {
            SetRandomColor();
        }
        if (IsSpecialColor)
        {
            SetSpecialColor(SpecialColor);
        }
    }


    #region Passenger

    public override bool TryGetEntrance(Transform targ, out Transform outEnter)
    {
        // True when a door was assigned; false only when an NPC finds every seat taken.
        outEnter = GetEntrance(targ);
        return outEnter != null;
    }

    /// <summary>
    /// возвращает дверь, которая ближе всего
    /// к данному пассажиру
    /// </summary>
    /// <param name="targ">transform пассажира</param>
    public override Transform GetEntrance(Transform targ)
    {

        Vector3 passengerPos = targ.position;

        //если игрок, то назначаем ближайшую дверь
        if (targ.IsPlayer())
        {
            float bestDist1 = float.MaxValue;
            float bestDist2 = float.MaxValue;
            Vector3 door = Doors[0].position;
            bestDist1 = ((passengerPos.x - door.x) * (passengerPos.x - door.x)
                    + (passengerPos.y - door.y) * (passengerPos.y - door.y)
                    + (passengerPos.z - door.z) * (passengerPos.z - door.z));
            door = Doors[1].position;
            bestDist2 = ((passengerPos.x - door.x) * (passengerPos.x - door.x)
                    + (passengerPos.y - door.y) * (passengerPos.y - door.y)
                    + (passengerPos.z - door.z) * (passengerPos.z - door.z));
            return (bestDist1 < bestDist2) ? Doors[0] : Doors[1];
        }
        else
        {
            int count = m_Passengers.Count;
            //сперва убеждаемся, что есть свободные места
            if (count < Seats)
            {
                float bestDist = float.MaxValue;
                int targetIdx = 0;
                for (int i = count; i < Seats; i++)
                {
                    Vector3 door = Doors[i].position;
                    var currDist = ((passengerPos.x - door.x) * (passengerPos.x - door.x)
                        + (passengerPos.y - door.y) * (passengerPos.y - door.y)
                        + (passengerPos.z - door.z) * (passengerPos.z - door.z));

                    if (currDist < bestDist)
                    {
                        targetIdx = i;
                        bestDist = currDist;
                    }
                }
                return Doors[targetIdx];
            }
        }
        // Null means no free seat.
        return null;
    }

    protected override bool GetExit(ref int door, out Vector3 pos, bool force)
    {
        RaycastHit rayHit;
        var mytf = thisVehInfo.TF;
        // The clamp keeps an out-of-range seat index on the last door.
        if (door > Doors.Length - 1)
        {
            door = Doors.Length - 1;
        }
        
        var doorPos = Doors[door].position;
        // Ground vehicles step out by the full collider width; flying ones use how far the door
        // sits from the vehicle along world x.
        float offsetDist = SizeVeh.x;
        var curCarPosX = mytf.position.x;
        if (VehicleHelper.IsFly(thisVehInfo))
        {
            offsetDist = Mathf.Abs(doorPos.x - curCarPosX);
        }
        // The offset is half that distance plus 0.5 along the vehicle's right axis, so a width of
        // 2 gives 1.5.
        Vector3 dir = mytf.right * (offsetDist * 0.5f + 0.5f);
        doorPos.x = curCarPosX;
        
        // (-1)^(door+3) is -1 for even doors and +1 for odd ones, so even doors exit to the left
        // and odd doors to the right. A side counts as free when a 1-unit ray from door level,
        // with x taken from the vehicle position, hits no solid collider.
        bool result = !Physics.Raycast(doorPos, dir * (Mathf.Pow(-1, door + 3)), out rayHit, 1.0f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
        if (!result)
        {
            // When that side is blocked, the other doors are tried from the last one down, and the
            // first free one replaces door, which the caller receives through ref.
            for (int i = Doors.Length - 1; i >= 0; i--)
            {
                if (i == door)
                    continue;
                doorPos = Doors[i].position;
                doorPos.x = curCarPosX;
                result = !Physics.Raycast(doorPos, dir * (Mathf.Pow(-1, i + 3)), out rayHit, 1.0f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
                if (result)
                {
                    door = i;
                    break;
                }
            }
        }
        pos = doorPos + dir * (Mathf.Pow(-1, door + 3));
        result = true;
        return result;
    }

    public override bool ExitPass(GameObject passenger, MotoVisualRemove mvr = MotoVisualRemove.Force, bool force = false)
    {
        PassengerInfo passInfo;
        bool pass = TryGetPassenger(passenger, out passInfo);
        // A seated passenger leaves by the door matching their seat; anyone not found gets a
        // randomly chosen door index.
        int door = pass ? passInfo.Seat : UnityEngine.Random.Range(0, Doors.Length);
        return ExitPassenger(passenger, mvr, door, force);
    }
	
	protected override bool ExitPassenger(GameObject passenger, MotoVisualRemove mvr, int door = 0, bool force = false)
    {
        if (door > Doors.Length - 1)
        {
            door = Doors.Length - 1;
        }

        Vector3 pos;
        // GetExit may switch door to an unblocked side and supplies the exit position.
        bool pass = GetExit(ref door, out pos, force);
        if (pass)
        {
            if (!force)
            {
                // The passenger is only dropped from the vehicle's records when RemovePassenger
                // reports success.
                pass = RemovePassenger(passenger, pos, mvr);
                if (pass)
                {
                    removePass(passenger);
                }
            }
            else
            {
                if (RemovePassenger(passenger, pos, mvr))
                {
                    removePass(passenger);
                }
            }
        }

        return pass;
    }
	
	public override void KickAllPassengers(bool toPoolPassengers = false, bool crash = false)
    {
        int time = 0;
        // Walking backwards keeps indices valid when destroyed characters are removed during the
        // loop.
        int count = m_Passengers.Count - 1;
        for (int i = count; i >= 0; i--)
        {
            CharacterInfo curCharInfo = m_Passengers[i].CharInfo;
            if (curCharInfo.IsDestroy())
            {
                m_Passengers.RemoveAt(i);
                continue;
            }
            MotoVisualRemove mvr = toPoolPassengers ? MotoVisualRemove.ToPool : MotoVisualRemove.Remove;
            if (curCharInfo.VehicleControl == null)
            {
                // time grows with each passenger leaving this way, so they are spread over doors
                // 0, 1, 2 and onward, with any extra passengers clamped to the last door.
                ExitPassenger(curCharInfo.GO, mvr, time++);
            }
            else
            {
                // Characters with their own vehicle control leave through it instead.
                curCharInfo.VehicleControl.GetOutOfVehicle(mvr, false);
            }
            // When pooling, non-player characters go back to the controller's pool, and police
            // ones go to the police pool.
            if (toPoolPassengers && (!curCharInfo.IsPlayer))
            {
                if (!Police)
                {
                    PeopleForCarController.Instance.ReturnObject(curCharInfo.GO);
                }
                else
                {
                    PeopleForCarController.Instance.ReturnPolice(curCharInfo.GO);
                }
            }
            else
            {
                // Otherwise, unless this is a crash, NPCs run their exit-from-car behaviour.
                if (!crash)
                {
                    NPC_HumanAI_Controller npcHuman = curCharInfo.GetComponent<NPC_HumanAI_Controller>();
                    if (npcHuman != null)
                    {
                        npcHuman.NPC_ExitFromCar();
                    }
                }
            }
        }
        // ReplacePassengers only runs when passengers were not returned to a pool.
        if (!toPoolPassengers)
        {
            ReplacePassengers();
        }
    }
    
    #endregion

}
