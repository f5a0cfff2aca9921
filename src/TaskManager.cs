using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Runs the tidying tasks in list order. Each task advances when its item is placed or its tool is
/// returned.
/// </summary>
public class TaskManager : MonoBehaviour
{
    [System.Serializable]
    public class Task
    {
        public string taskName;
        public TaskType type;

        [Header("Тип А - Убрать предмет")]
        public PickupItem itemToPickup;
        public Transform itemPlaceZone;

        [Header("Тип Б - Уборка инструментом")]
        public PickupItem tool;
        public List<CleanZone> cleanZones; //Для этого задания можно указать несколько мест
        public Transform toolPlaceZone;
    }

    public enum TaskType
    {
        PlaceItem,
        CleanWithTool
    }

    public static TaskManager instance;

    [SerializeField] private List<Task> tasks;
    private int currentTaskIndex = 0;
    public TMP_Text questText;

    /// <summary>
    /// Needs a non-empty task list. NextTask ends the minigame before the index can run past the
    /// end.
    /// </summary>
    public Task CurrentTask => tasks[currentTaskIndex];

    private void Awake() => instance = this;

    private void Start() => ActivateCurrentTask();

    private void SetQuestText(string text)
    {
        questText.text = string.Empty;
        questText.text = text;
    }

    /// <summary>
    /// Zones start hidden; PlayerPickup shows them when the task item is taken.
    /// </summary>
    private void ActivateCurrentTask()
    {
        // Всё скрыто по умолчанию в инспекторе
        // PlayerPickup показывает нужные зоны при взятии предмета
        SetQuestText(CurrentTask.taskName);
    }

    // Вызывается из PlayerPickup после Place()
    public void OnItemPlaced()
    {
        NextTask();
    }

    // Вызывается из CleanZone после Clean()
    public void OnCleanZoneCleaned()
    {
        // Called once per cleaned zone. Only after the last zone is the tool's place zone shown.
        Task task = CurrentTask;

        // Проверяем, убраны ли все зоны
        foreach (CleanZone zone in task.cleanZones)
            if (!zone.isCleaned)
            {
                return;
            }

        SetQuestText("Верни метлу на место.");
        task.toolPlaceZone.gameObject.SetActive(true);
    }

    // Вызывается из PlayerPickup после возврата метлы
    public void OnToolReturned()
    {
        NextTask();
    }

    private void NextTask()
    {
        currentTaskIndex++;
        // After the last task the scene moves on instead of activating another task.
        if (currentTaskIndex >= tasks.Count)
        {
            MiniGameComplete();
            return;
        }
        ActivateCurrentTask();
    }

    private void MiniGameComplete()
    {
        Dialogue.instance.GoToNextScene(4);
    }
}
