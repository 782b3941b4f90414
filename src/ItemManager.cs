/*
 * Picks one item at random from an inspector-filled set, spawns its three prefabs at three anchor
 * points, and can later fade them in one after another. Ids marked through DeleteItem are kept in
 * the static ItemState.usedIds, so every Awake rebuilds StaticItemList without them and a solved
 * item is not offered again. The static isFirstScene flag lets the first ItemManager to wake clear
 * that list. StartRevealSequence needs Start to have spawned all three instances, and
 * OnAllRevealed is raised once the third has faded in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ItemData
{
    public int id;
    public GameObject prefab1;   // для anchorPoints[0]
    public GameObject prefab2;   // для anchorPoints[1]
    public GameObject prefab3;   // для anchorPoints[2]
}
/// <summary>
/// Хранит ID использованных предметов между сценами
/// </summary>
public static class ItemState
{
    /// <summary>
    /// Static, so it outlives scene loads. It is cleared only by the first Awake or by ResetList.
    /// </summary>
    public static List<int> usedIds = new List<int>();
}
public class ItemManager : MonoBehaviour
{
    [Header("Звук")]
    public AudioClip typeSound;          // перетащите сюда из папки Sounds
    [Range(0f, 1f)]
    public float soundVolume = 0.5f;     // громкость звука
    [SerializeField]
    private AudioSource audioSource;
    [Header("Исходные 9 элементов (заполнить в инспекторе)")]
    public ItemData[] allItems;

    [Header("Якорные точки (3 штуки)")]
    public Transform[] anchorPoints;

    [Header("Настройки")]
    public bool makeInvisibleAtStart = true;
    public float revealDuration = 1f;

    [Header("События")]
    public UnityEvent OnAllRevealed;

    // Статические данные - сохраняются между сценами
    private static bool isFirstScene = true;

    private ItemData currentItemData;
    private GameObject currentInstance1;
    private GameObject currentInstance2;
    private GameObject currentInstance3;

    // Статический список, который будет уменьшаться
    public static List<ItemData> StaticItemList { get; private set; }

    // Свойства для доступа к текущему предмету
    public ItemData CurrentItemData => currentItemData;
    /// <summary>
    /// Set from the chosen item's id in Start and stays 0 until then. runeScript reads it when
    /// checking the held object.
    /// </summary>
    public int currentItemID { get; private set; }

    private void Awake()
    {
        // Проверяем, что anchorPoints заполнены
        if (anchorPoints == null || anchorPoints.Length != 3)
        {
            Debug.LogError("ItemManager: назначьте ровно 3 anchorPoints!");
        }

        // Очищаем список только в первой сцене
        if (isFirstScene)
        {
            // Static fields keep their values across scene loads, so only the first ItemManager in
            // the run clears the used ids. Later scenes keep them.
            ItemState.usedIds.Clear();
            isFirstScene = false;
        }

        // Создаём статический список на основе заполненного в инспекторе allItems
        // НО исключаем уже использованные предметы!
        StaticItemList = new List<ItemData>();
        // Example: with nine items of ids 1 to 9 and usedIds {2, 5}, the rebuilt list holds seven
        // items.
        foreach (var item in allItems)
        {
            if (!ItemState.usedIds.Contains(item.id))
            {
                StaticItemList.Add(item);
            }
        }
    }

    private void Start()
    {
        // An empty list means every item has been used or none was assigned. Nothing is spawned
        // then, so StartRevealSequence will refuse to run.
        if (StaticItemList == null || StaticItemList.Count == 0)
        {
            Debug.LogError("ItemManager: список пуст!");
            return;
        }

        // Случайный выбор из статического списка
        int randomIndex = Random.Range(0, StaticItemList.Count);
        // Random.Range with int arguments excludes the upper bound, so the index is always within
        // the list.
        currentItemData = StaticItemList[randomIndex];
        currentItemID = currentItemData.id;

        // Удаляем использованный предмет из списка
        StaticItemList.RemoveAt(randomIndex);

        // Спавн трёх объектов
        SpawnItems(currentItemData);
    }

    private void SpawnItems(ItemData data)
    {
        // Первый объект в anchorPoints[0]
        currentInstance1 = Instantiate(data.prefab1,
            anchorPoints[0].position,
            anchorPoints[0].rotation);

        // Второй объект в anchorPoints[1]
        currentInstance2 = Instantiate(data.prefab2,
            anchorPoints[1].position,
            anchorPoints[1].rotation);

        // Третий объект в anchorPoints[2]
        currentInstance3 = Instantiate(data.prefab3,
            anchorPoints[2].position,
            anchorPoints[2].rotation);

        // Hiding depends on materials that expose _Color or _BaseColor. Other materials are left
        // as they are.
        if (makeInvisibleAtStart)
        {
            // Делаем все три невидимыми
            SetAlphaRecursive(currentInstance1, 0f);
            SetAlphaRecursive(currentInstance2, 0f);
            SetAlphaRecursive(currentInstance3, 0f);
        }
    }

    /// <summary>
    /// Запускает последовательное проявление всех трёх объектов
    /// </summary>
    public void StartRevealSequence()
    {
        // Guards against a call before Start spawned the items, or after any instance has been
        // destroyed.
        if (currentInstance1 == null || currentInstance2 == null || currentInstance3 == null)
        {
            Debug.LogWarning("Не все экземпляры созданы!");
            return;
        }

        StartCoroutine(RevealCoroutine());
    }

    /// <summary>
    /// Корутина последовательного проявления
    /// </summary>
    private IEnumerator RevealCoroutine()
    {
        // Первый объект
        yield return StartCoroutine(FadeAlpha(currentInstance1, 0f, 1f, revealDuration));

        // Второй объект
        yield return StartCoroutine(FadeAlpha(currentInstance2, 0f, 1f, revealDuration));

        // Третий объект
        yield return StartCoroutine(FadeAlpha(currentInstance3, 0f, 1f, revealDuration));

        Debug.Log("Все три объекта проявлены!");
        // Raised only after the third fade completes. Each fade waits for the previous one, so
        // this fires about three times revealDuration after the start.
        OnAllRevealed?.Invoke();
    }

    /// <summary>
    /// Плавное изменение прозрачности объекта
    /// </summary>
    private IEnumerator FadeAlpha(GameObject obj, float fromAlpha, float toAlpha, float duration)
    {
        // A sound plays at the start of each object's fade, giving three sounds per reveal.
        audioSource.PlayOneShot(typeSound, soundVolume);
        float elapsed = 0f;

        // Inactive children are included, so hidden parts fade too. Each renderer's materials
        // array is fetched once and reused every frame.
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
        List<Material[]> materialsList = new List<Material[]>();
        List<float[]> startAlphasList = new List<float[]>();

        // Предзагрузка материалов
        foreach (var rend in renderers)
        {
            Material[] mats = rend.materials;
            float[] startAlphas = new float[mats.Length];

            for (int i = 0; i < mats.Length; i++)
            {
                // Start alphas are read from each material, so the fade begins from its current
                // alpha rather than from the passed fromAlpha.
                startAlphas[i] = GetMaterialAlpha(mats[i]);
            }

            materialsList.Add(mats);
            startAlphasList.Add(startAlphas);
        }

        // Анимация
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // Example: with revealDuration 1, a material starting at alpha 0 reaches 0.5 after
            // half a second. Mathf.Lerp clamps any t above 1.
            float t = elapsed / duration;

            for (int i = 0; i < renderers.Length; i++)
            {
                Material[] mats = materialsList[i];
                float[] startAlphas = startAlphasList[i];

                for (int j = 0; j < mats.Length; j++)
                {
                    SetMaterialAlpha(mats[j], Mathf.Lerp(startAlphas[j], toAlpha, t));
                }
            }

            yield return null;
        }

        // Финальное значение
        for (int i = 0; i < renderers.Length; i++)
        {
            // Snapping to toAlpha after the loop also covers a zero or negative duration, where
            // the loop never runs.
            Material[] mats = materialsList[i];
            for (int j = 0; j < mats.Length; j++)
            {
                SetMaterialAlpha(mats[j], toAlpha);
            }
        }
    }

    /// <summary>
    /// Получение альфа-канала материала
    /// </summary>
    private float GetMaterialAlpha(Material mat)
    {
        // _Color is tried before _BaseColor. Materials with neither count as fully opaque, and
        // SetMaterialAlpha leaves them unchanged.
        if (mat.HasProperty("_Color"))
            return mat.color.a;
        if (mat.HasProperty("_BaseColor"))
            return mat.GetColor("_BaseColor").a;
        return 1f;
    }

    /// <summary>
    /// Установка альфа-канала материала
    /// </summary>
    private void SetMaterialAlpha(Material mat, float alpha)
    {
        if (mat.HasProperty("_Color"))
        {
            Color c = mat.color;
            c.a = alpha;
            mat.color = c;
        }
        else if (mat.HasProperty("_BaseColor"))
        {
            Color c = mat.GetColor("_BaseColor");
            c.a = alpha;
            mat.SetColor("_BaseColor", c);
        }
    }

    /// <summary>
    /// Установка альфы рекурсивно для всех дочерних объектов
    /// </summary>
    private void SetAlphaRecursive(GameObject obj, float alpha)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
        foreach (var rend in renderers)
        {
            foreach (var mat in rend.materials)
            {
                SetMaterialAlpha(mat, alpha);
            }
        }
    }

    /// <summary>
    /// Сбрасывает статический список к заполненному в инспекторе состоянию
    /// </summary>
    public static void ResetList(ItemData[] freshItems)
    {
        // Does nothing unless exactly nine items are passed. Otherwise it replaces the list,
        // forgets all used ids, and sets isFirstScene false so the next Awake does not clear
        // again. That Awake still rebuilds StaticItemList from its own allItems.
        if (freshItems != null && freshItems.Length == 9)
        {
            StaticItemList = new List<ItemData>(freshItems);
            isFirstScene = false;
            ItemState.usedIds.Clear();
        }
    }

    public void DeleteItem()
    {
        // Records the current item as used for later scene loads; this scene's StaticItemList
        // already lacks it because Start removed it. The id is added without a duplicate check.
        ItemState.usedIds.Add(currentItemData.id);
    }
}
