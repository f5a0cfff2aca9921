/*
 * Lets the player pick up the one item the current task wants, carry it at holdPoint, and place it
 * or sweep with it, all on one button, left mouse or Space. Picking up shows the task's place zone
 * or clean zones. With the tool in hand, pressing near an uncleaned zone sweeps it, and the tool
 * can go back only once every zone of the task is cleaned. Placing tells TaskManager to advance,
 * so the current task decides which items and zones count at each step.
 */
using System.Collections;
using UnityEngine;

public class PlayerPickup : MonoBehaviour
{
    private Animator anim;
    public Animator venikAnim;
    [SerializeField] private Transform holdPoint;
    [SerializeField] private float pickupRadius = 0.5f;
    public PickupItem heldItem;
    private bool isSweeping;

    [Header("Audio")]
    [SerializeField] private AudioSource takeItemAudio;
    [SerializeField] private AudioSource cleaningAudio;//уборка

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        // When a CapybaraSleep exists, input works only while it sleeps; scenes without one skip
        // this gate.
        if(CapybaraSleep.instance != null)
        {
            if(!CapybaraSleep.instance.isSleeping) return;
        }

        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
        {
            if (heldItem == null)
                TryPickup();
            else
                TryPlace();
        }
    }

    private void TryPickup()
    {
        // Picks the nearest eligible item within the radius, skipping items already placed or held
        // and any that are not the current task's item.
        Collider[] hits = Physics.OverlapSphere(transform.position, pickupRadius);

        PickupItem closest = null;
        float closestDist = float.MaxValue;

        foreach (Collider hit in hits)
        {
            PickupItem item = hit.GetComponent<PickupItem>();
            if (item == null || item.isPlaced || item.isPickedUp) continue;
            if (!IsItemActiveInTask(item)) continue; // подсвечивается только нужный предмет

            float dist = Vector3.Distance(transform.position, hit.transform.position);
            // Strict less-than keeps the first item found when two are equally close.
            if (dist < closestDist)
            {
                closest = item;
                closestDist = dist;
            }
        }

        if (closest != null)
        {
            //пикап
            takeItemAudio.Play();
            heldItem = closest;
            heldItem.PickUp(holdPoint);
            // The zones are shown only now, so they appear at the moment the item is taken.
            ShowPlaceZoneForItem(heldItem);
        }
    }

    private void ShowPlaceZoneForItem(PickupItem item)
    {
        TaskManager.Task task = TaskManager.instance.CurrentTask;

        if (task.type == TaskManager.TaskType.PlaceItem)
        {
            task.itemPlaceZone.gameObject.SetActive(true);
        }
        else if (task.type == TaskManager.TaskType.CleanWithTool)
        {
            // Показываем все CleanZone текущего задания
            foreach (CleanZone zone in task.cleanZones)
                zone.gameObject.SetActive(true);
        }
    }

    private void TryPlace()
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, pickupRadius);

        foreach (Collider hit in hits)
        {
            PlaceZone zone = hit.GetComponent<PlaceZone>();
            // A free place zone is used only if it belongs to this task; otherwise the loop keeps
            // checking later colliders.
            if (zone != null && !zone.isOccupied)
            {
                if (IsPlaceZoneActiveInTask(zone))
                {
                    PlaceItem(zone);
                    return;
                }
            }
            else
            {
                // Reached when the collider has no PlaceZone or its zone is occupied, and sweeping
                // needs a held tool and no sweep already running.
                CleanZone cleanZone = hit.GetComponent<CleanZone>();
                if (cleanZone != null && !cleanZone.isCleaned)
                {
                    if (heldItem != null && heldItem.isTool && !isSweeping)
                    {
                        StartCoroutine(SweepRoutine(cleanZone));
                        return;
                    }
                }
            }
        }
    }

    private bool IsPlaceZoneActiveInTask(PlaceZone zone)
    {
        TaskManager.Task task = TaskManager.instance.CurrentTask;

        if (task.type == TaskManager.TaskType.PlaceItem)
            return zone.transform == task.itemPlaceZone;

        if (task.type == TaskManager.TaskType.CleanWithTool)
            return zone.transform == task.toolPlaceZone;

        return false;
    }

    public void PlaceItem(PlaceZone zone)
    {
        // The tool is refused and stays in hand while any clean zone of the task is still dirty,
        // and nothing is marked occupied in that case.
        if (heldItem.isTool)
        {
            foreach (CleanZone cleanZone in TaskManager.instance.CurrentTask.cleanZones)
                if (!cleanZone.isCleaned) return;
        }

        zone.isOccupied = true;
        //пут
        takeItemAudio.Play();
        zone.gameObject.SetActive(false);
        // isTool is read before heldItem is cleared because the branch below still needs it.
        bool wasTool = heldItem.isTool;
        heldItem.Place(zone.transform);
        heldItem = null;

        if (wasTool)
            TaskManager.instance.OnToolReturned();
        else
            TaskManager.instance.OnItemPlaced();
    }

    private IEnumerator SweepRoutine(CleanZone zone)
    {
        // Movement is off for the five seconds of sweeping, and no second sweep starts. The zone
        // counts as cleaned only after the wait ends.
        isSweeping = true;
        GetComponent<PlayerController>().enabled = false;
        cleaningAudio.Play();
        anim.SetInteger("type", 1); // выбираем анимацию метлы
        anim.SetBool("isUsing", true);
        venikAnim.SetBool("isUsing", true);
        yield return new WaitForSeconds(5f); // здесь можно изменить время подметания

        anim.SetBool("isUsing", false); 
        venikAnim.SetBool("isUsing", false);
        cleaningAudio.Stop();
        isSweeping = false;
        GetComponent<PlayerController>().enabled = true;
        zone.Clean();
    }

    private bool IsItemActiveInTask(PickupItem item)
    {
        TaskManager.Task task = TaskManager.instance.CurrentTask;

        // Only the two known task types accept an item; any other type returns false.
        if (task.type == TaskManager.TaskType.PlaceItem)
            return item == task.itemToPickup;

        if (task.type == TaskManager.TaskType.CleanWithTool)
            return item == task.tool;

        return false;
    }
}
