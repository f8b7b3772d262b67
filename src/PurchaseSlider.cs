/*
 * Builds and drives a horizontal shop carousel whose strip of offers slides sideways under the
 * player's drag. CreateSlider sets the shared element width from the screen aspect and then calls
 * FillItemObjects, which builds the sliding container, allocates the text and icon arrays and
 * computes the scroll limits. ResetPrices and UpdateGoldExchangeCount write store prices and gold
 * exchange amounts into those text meshes and place the icons beside them. Every frame, Update
 * calls SliderUpdate, which moves the strip with the finger, then coasts on decaying inertia, then
 * eases it back inside the allowed range. ScrollOffset, lastOffset and tempOffset are the state
 * shared between these phases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Карусель покупок в магазине.
/// </summary>
public class PurchaseSlider : MonoBehaviour {

    /// <summary>
    /// Ширина элемента карусели.
    /// </summary>
    public static float elementWidth = 3.54F;

    /// <summary>
    /// Цены предметов
    /// </summary>
    /// 
    /* Кристаллы */
    public static string[] itemsCost = new string[] { "$ 1.99", "$ 9.99", "$ 19.99", "$ 49.99"};
    public static string healthRepairCost = "$ 0.99";

    /* Бесконечное восстановление жизни */
    public static string weekRestoreCost = "$ 3.99";
    public static string monthRestoreCost = "$ 4.99";
    public static string halfYearRestoreCost = "$ 19.99";

    public static string superPackCost = "$ 99.99";

    public static List<PurchaseHelper.GamePurchases> purchasesInSlider = new List<PurchaseHelper.GamePurchases>();

    /// <summary>
    /// Создает карусель магазина.
    /// </summary>
    public static PurchaseSlider CreateSlider()
    {
		// The base width of 3.54 is scaled by the limited aspect relative to 4:3, so a limited
		// aspect of 1.7777 gives 3.54 * 1.7777 / 1.3333 ≈ 4.72. It is static, so every slider and
		// GetCount share the last computed value.
		elementWidth = 3.54F * SpriteCreator.GetLimitedAspect() / 1.3333F;
       

        GameObject purchaseSliderObject = new GameObject("PurchaseSliderObject");
        PurchaseSlider ps = purchaseSliderObject.AddComponent<PurchaseSlider>();
        // The list must exist before FillItemObjects runs, because that method reads
        // itemsInSlider.Count to compute the scroll limit.
        ps.itemsInSlider = new List<GameObject>();
        ps.FillItemObjects();
        return ps;
    }

    /// <summary>
    /// Заполняет объект под карусель объектами предметов покупки.
    /// </summary>
    public void FillItemObjects()
    {
        // purchasesInSlider is static and shared, so it is emptied here to stop entries from an
        // earlier slider from piling up.
        purchasesInSlider.Clear();

        slidePart = new GameObject("SlidePart");
        ZeroLevelMenu.SetParentAndPosition(gameObject, slidePart, Vector3.zero, false);
        Debug.LogWarning("FillItemObjects");
        // Three slots each, matching the three gold offers below and the indices 0 to 2 that
        // UpdateGoldExchangeCount writes.
        goldTitleMesh = new TextMesh[3];
        goldPriceMesh = new TextMesh[3];
        crystalIcons = new GameObject[3];

        PurchaseHelper.GamePurchases[] purchases = new PurchaseHelper.GamePurchases[]
        {
             PurchaseHelper.GamePurchases.BigGold,
             PurchaseHelper.GamePurchases.MediumGold,
             PurchaseHelper.GamePurchases.SmallGold,
        };

        // On this store one gold icon is made per price label: four crystal prices, one restore,
        // three timed restores, plus the super pack only for players who already bought something.
        // ResetPrices attaches them in that same index order.
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore)
        {
						int countString = 8;
						if (PlayerData.preferences.isHaveAnyPurchase) 
						{
								countString = 9;
						}


            currencyIcons = new Transform[countString];
            for (int i = 0; i < countString; i++)
            {
                GameObject currencyIcon =
            SpriteCreator.CreateSpriteFromAtlas("CrystalIcon", "Atlases/Interface2", "mm_gold_icon.png", new Vector2(-0.3f, 0.3f), 0.7f);
                currencyIcons[i] = currencyIcon.transform;
            }
        }
          
        // Four crystal price labels against three crystal items; crystalsPriceMesh must still have
        // four entries because ResetPrices writes indices 0 to 3.
        int priceCrystalArrayLength = 4;
        int countOfCrystalItems = 3;
        crystalsPriceMesh = new TextMesh[priceCrystalArrayLength];
        float positionY = 2.2f;
                
        PurchaseHelper.GamePurchases[] purchasesCrystal = new PurchaseHelper.GamePurchases[]
        {
             PurchaseHelper.GamePurchases.FirstCrystalItem,
             PurchaseHelper.GamePurchases.SecondCrystalItem,
             PurchaseHelper.GamePurchases.ThirdCrystalItem,
             PurchaseHelper.GamePurchases.FourthCrystalItem
        };

        int[] sizeCrystalAtlas = new int[]
        {
          0,1,2,3
        };

        // Must run after crystalsPriceMesh is allocated, since ResetPrices writes straight into
        // its elements.
        ResetPrices();

        // This is the lowest offset the strip may reach. For example, 6 items of width 3.54 give
        // -3.54 * 4 = -14.16, so the last two elements can still be reached.
        MessageOffset = -1 * elementWidth * (itemsInSlider.Count - 2);
        // Starts one element to the left, and lastOffset and tempOffset are set to match so the
        // settle step in SliderUpdate begins from rest.
        ScrollOffset = -elementWidth;
        lastOffset = ScrollOffset;
        tempOffset = ScrollOffset;
        lastSelectedItem = 0;
        tempSelectedItem = 0;
        slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);

        for (int i = 0; i < itemsInSlider.Count; i++)
        {
            // purchasesInSlider is indexed in step with itemsInSlider, so it needs at least as
            // many entries as there are slider items.
            if(CurrencyCatalog.IsPurchasePopular(purchasesInSlider[i]))
            {
                PurchaseCard.AttachMostPopularIcon(itemsInSlider[i]);
            }
        }
    }

    /// <summary>
    /// Asks PurchaseManager for the store price of each offer by its purchase id and passes along
    /// the text the label shows now. The super pack label is touched only when the player has any
    /// purchase, which is also when its icon exists. On this store each currency icon is then
    /// parented to its price label and moved right by half the label's rendered width, at z -0.1 so
    /// it draws in front.
    /// </summary>
    public void ResetPrices()
    {
        crystalsPriceMesh[0].text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.FirstCrystalItem), crystalsPriceMesh[0].text);
        crystalsPriceMesh[1].text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.SecondCrystalItem), crystalsPriceMesh[1].text);
        crystalsPriceMesh[2].text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.ThirdCrystalItem), crystalsPriceMesh[2].text);
        crystalsPriceMesh[3].text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.FourthCrystalItem), crystalsPriceMesh[3].text);
        restorePriceMesh.text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.LiveRestore), restorePriceMesh.text);
        weekPriceMesh.text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.WeekLives), weekPriceMesh.text);
        monthPriceMesh.text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.MonthLives), monthPriceMesh.text);
        halfYearPriceMesh.text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.HalfYearLives), halfYearPriceMesh.text);
        if (PlayerData.preferences.isHaveAnyPurchase)
        {
            superPackMesh.text = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.SuperPack), superPackMesh.text);
        }

        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore)
        {
            currencyIcons[0].parent = crystalsPriceMesh[0].transform;
            currencyIcons[0].localPosition = new Vector3(crystalsPriceMesh[0].GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            currencyIcons[1].parent = crystalsPriceMesh[1].transform;
            currencyIcons[1].localPosition = new Vector3(crystalsPriceMesh[1].GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            currencyIcons[2].parent = crystalsPriceMesh[2].transform;
            currencyIcons[2].localPosition = new Vector3(crystalsPriceMesh[2].GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            currencyIcons[3].parent = crystalsPriceMesh[3].transform;
            currencyIcons[3].localPosition = new Vector3(crystalsPriceMesh[3].GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            currencyIcons[4].parent = restorePriceMesh.transform;
            currencyIcons[4].localPosition = new Vector3(restorePriceMesh.GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            currencyIcons[5].parent = weekPriceMesh.transform;
            currencyIcons[5].localPosition = new Vector3(weekPriceMesh.GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            currencyIcons[6].parent = monthPriceMesh.transform;
            currencyIcons[6].localPosition = new Vector3(monthPriceMesh.GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            currencyIcons[7].parent = halfYearPriceMesh.transform;
            currencyIcons[7].localPosition = new Vector3(halfYearPriceMesh.GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);

            if (PlayerData.preferences.isHaveAnyPurchase)
            {
                currencyIcons[8].parent = superPackMesh.transform;
                currencyIcons[8].localPosition = new Vector3(superPackMesh.GetComponent<Renderer>().bounds.size.x * 0.5f, 0, -0.1f);
            }
        }
    }

    /// <summary>
    /// Each gold title shows the exchange rate times the crystal count, and each price shows the
    /// crystal count alone. With a rate of 10 and a count of 5, the labels read "50" and "5". Each
    /// crystal icon then sits left of its price text by half the text's rendered width plus 0.1, so
    /// changing the number keeps the icon snug against it.
    /// </summary>
    public void UpdateGoldExchangeCount()
    {
        goldTitleMesh[0].text = (CurrencyCatalog.crystalsToGoldExchangeRate * CurrencyCatalog.crystalsExchangeCount[0]).ToString();
        goldTitleMesh[1].text = (CurrencyCatalog.crystalsToGoldExchangeRate * CurrencyCatalog.crystalsExchangeCount[1]).ToString();
        goldTitleMesh[2].text = (CurrencyCatalog.crystalsToGoldExchangeRate * CurrencyCatalog.crystalsExchangeCount[2]).ToString();

        goldPriceMesh[0].text = CurrencyCatalog.crystalsExchangeCount[0].ToString();
        goldPriceMesh[1].text = CurrencyCatalog.crystalsExchangeCount[1].ToString();
        goldPriceMesh[2].text = CurrencyCatalog.crystalsExchangeCount[2].ToString();

        crystalIcons[0].transform.localPosition = new Vector3(-goldPriceMesh[0].GetComponent<Renderer>().bounds.size.x * 0.5f - 0.1f, 
            -1.36f, -0.4f);
        crystalIcons[1].transform.localPosition = new Vector3(-goldPriceMesh[1].GetComponent<Renderer>().bounds.size.x * 0.5f - 0.1f, 
            -1.36f, -0.4f);
        crystalIcons[2].transform.localPosition = new Vector3(-goldPriceMesh[2].GetComponent<Renderer>().bounds.size.x * 0.5f - 0.1f,
            -1.36f, -0.4f);
    }

    /// <summary>
    /// Обновление объектов покупок карусели.
    /// </summary>
    public void SliderUpdate()
    {
        // Если в данных кармана нет активного на прикосновение объекта, значит обработка прикосновения пользователя не требуется
        if (isMouseAquired)
        {
            // Изменение отступа объекта в карусели в соответствии с положением прикосновения
            ScrollOffset = offsetOnClick + SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].deltaClickMousePositionX, 0, SpriteCreator.orthoCamera.nearClipPlane)).x + SpriteCreator.getRealSizeX(1) / 2;

            // Условие ограничения смещения карусели элементов магазина
            if (ScrollOffset > -1 * elementWidth + elementWidth)
            {
                // The upper bound works out to 0, so while dragging the offset always stays
                // between MessageOffset and 0.
                ScrollOffset = -1 * elementWidth + elementWidth;
            }
            else if (ScrollOffset < MessageOffset)
            {
                ScrollOffset = MessageOffset;
            }

            slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            // Screen-relative drag speed scaled by 400. An average delta of 20 pixels on an
            // 800-pixel screen gives 20 / 800 * 400 = 10, which the coasting branch then uses.
            inertia = ((float)MouseInput.clickInfo[0].averageDeltaX / Screen.width) * 100 * 4;
            lastOffset = ScrollOffset;
            tempOffset = ScrollOffset;
            tempSelectedItem = lastSelectedItem;
        }
        else if (Mathf.Abs(inertia) > inertiaLimit)
        {
            if (inertia > 0)
            {
                // The step is the softened inertia times 0.05 in the direction of its sign.
                // Inertia 10 softens to 5 + √5 ≈ 7.24 and moves 0.36 units this frame.
                ScrollOffset += GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f;
            }
            else
            {
                ScrollOffset += GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f * -1; ;
            }

            // Coasting stops dead at either end, clamping to 0 on the right or MessageOffset on
            // the left. Otherwise inertia shrinks by 10% each frame until it drops to inertiaLimit
            // and the settle branch takes over.
            if (ScrollOffset > MessageOffset)
            {
                if (ScrollOffset > 0)
                {
                    inertia = 0;
                    ScrollOffset = 0;
                }
                else
                {
                    inertia *= 0.9f;
                }
            }
            else
            {
                inertia = 0;
                ScrollOffset = MessageOffset;
            }

            slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            // Keeping lastOffset and tempOffset equal to the current offset lets the settle branch
            // start from where the movement ended instead of jumping.
            lastOffset = ScrollOffset;
            tempOffset = ScrollOffset;
            tempSelectedItem = lastSelectedItem;
        }

        else
        {
            // Условие, срабатывающие, если карусель отнесло слишком далеко
            // Устанавливает положение карусели в допустимо бе отклонение относительно 
            // Первой позиции

            /* Если значение смещения больше определенного значения,
             * при котором смена между предметами окончательно прекращается, то
             * смещение отнимается для вычисления отступа пока не уменьшится до опеределенного значения,
             * при котором слайдер окончательно встанет в положение.
             */
            if (ScrollOffset > (-1 * elementWidth) + 0.1f)
            {
                // Eases toward one element left of zero. lastOffset 0 with width 3.54 gives 0 *
                // 0.85 + (-3.54) * 0.15 = -0.531, then -0.982, and so on, closing 15% of the gap
                // each frame.
                ScrollOffset = lastOffset * value1 + ((-1 * elementWidth)) * value2;
                tempOffset = ScrollOffset;
                lastOffset = lastOffset * value1 + ((-1 * elementWidth)) * value2;
                slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            }
            else if (ScrollOffset < (MessageOffset) + (1.9f))
            {
                // Near the lower limit it eases toward MessageOffset + 2, a fixed margin above the
                // hard limit.
                ScrollOffset = lastOffset * value1 + ((MessageOffset) + (2)) * value2;
                tempOffset = ScrollOffset;
                lastOffset = lastOffset * value1 + ((MessageOffset) + (2)) * value2;
                slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            }
            /* При достижении определенного значения "болтания" слайдера вправо-влево,
             * слайдер поставится в положение статического состояния
             */
            else
            { 
                // Inside the range it eases toward tempOffset, which was left at the last dragged
                // or coasted position. So the strip simply stays where it stopped.
                ScrollOffset = lastOffset * value1 + tempOffset * value2;
                lastOffset = lastOffset * value1 + tempOffset * value2;
                slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// The two weights add up to 1, so the settle step is a weighted average that leaves 85% of the
    /// remaining gap each frame: a gap of 1.0 becomes 0.85, then about 0.72.
    /// </summary>
    private float value1 = 0.85f;
    private float value2 = 0.15f;

    /// <summary>
    /// Объект, в котором находятся объекты предметов карусели.
    /// </summary>
    public GameObject slidePart;

    /// <summary>
    /// Перечень вариантов покупки карусели.
    /// </summary>
    public List<GameObject> itemsInSlider;

    /// <summary>
    /// 3д текст с ценой предмета.
    /// </summary>
    public TextMesh[] crystalsPriceMesh;

    /// <summary>
    /// 3д текст с кол-вом золота, которое можно обменять на кристаллы
    /// </summary>
    public TextMesh[] goldTitleMesh;

    /// <summary>
    /// 3д текст с ценой, за сколько можно обменяться на золото
    /// </summary>
    public TextMesh[] goldPriceMesh;

    /// <summary>
    /// 3д текст с ценой...
    /// </summary>
    public TextMesh superPackMesh;

    /// <summary>
    /// Кристаллики при обменивании на золото
    /// </summary>
    public GameObject[] crystalIcons;
    /// <summary>
    /// Index layout set in ResetPrices: 0 to 3 crystal prices, 4 single restore, 5 week, 6 month, 7
    /// half year, 8 super pack when present.
    /// </summary>
    public Transform[] currencyIcons;

    /// <summary>
    ///  3д текст с ценой, за которую можно выкупить отниматель здоровья
    /// </summary>
    public TextMesh restorePriceMesh;
    /// <summary>
    /// Price labels for the timed life-restore offers, filled by ResetPrices and followed by
    /// currency icons 5, 6 and 7.
    /// </summary>
    public TextMesh weekPriceMesh;
    public TextMesh monthPriceMesh;
    public TextMesh halfYearPriceMesh;
    
    /// <summary>
    /// Значение смещения положения карусели
    /// </summary>
    public float ScrollOffset;

    /// <summary>
    /// Положение, полученное при предыдущем обновлении карусели
    /// </summary>
    public float lastOffset;

    /// <summary>
    /// The resting target for the in-range settle step. It is overwritten with ScrollOffset on
    /// every drag and coasting frame.
    /// </summary>
    public float tempOffset;

    /// <summary>
    /// Both are reset to 0 in FillItemObjects, and tempSelectedItem is copied from lastSelectedItem
    /// on every drag and coasting frame.
    /// </summary>
    public int lastSelectedItem;
    public int tempSelectedItem;

    /// <summary>
    /// false если карусель не у кого не в фокусе
    /// </summary>
    protected bool isMouseAquired;

    /// <summary>
    /// Позиция куда был совершен клик мыши
    /// </summary>
    protected float offsetOnClick;

    /// <summary>
    /// Значение смещения положения карусели по инерциии
    /// </summary>
    private float inertia;

    /// <summary>
    /// Погрешность смещения положения итемов относительно друг друга
    /// </summary>
    private float inertiaLimit = 0.5f;

    /// <summary>
    /// Минимально допустимое смещение объектов относительно нуля
    /// </summary>
    public float MessageOffset;

    /// <summary>
    /// Вычисляет количество итемов в карусели, видменых в даное врем в игре.
    /// </summary>
    /// <returns> Количество итемов карусели, видменых в даное врем в игре.</returns>
    public int GetCount()
    {
		// Starts at the screen width plus the lowest offset and adds one element width per item
		// while the running value is still negative. Width 10, MessageOffset -14.16 and element
		// 3.54 give -4.16, then -0.62, then 2.92, so the count is 2. The result never exceeds the
		// number of items.
		float scrollPosition = SpriteCreator.getRealSizeX(1) + MessageOffset;
        int count = 0;
        for (int i = itemsInSlider.Count - 1; i >= 0; i--)
        {
            if (scrollPosition < 0)
            {
                count++;
                scrollPosition += elementWidth;
            }
            else
            {
                break;
            }
        }

        return count;
    }

    /// <summary>
    /// Обновление состояния карусели.
    /// </summary>
    private void Update()
    {
        // Runs once per frame with no time scaling, so drag, coasting and settle speeds are per
        // frame.
        SliderUpdate();
    }

    /// <summary>
    /// Изменить инерцию волны смещения карусели
    /// </summary>
    public float GetSmoothInertia(float originalValue)
    {
        // Values below 5 pass through unchanged, and above 5 only the square root of the excess is
        // added. 14 becomes 5 + 3 = 8, so fast flicks do not throw the strip too far.
        float limit = 5.0f;
        if (originalValue < limit)
        {
            return originalValue;
        }
        else
        {
            float newValue = (limit + Mathf.Sqrt(originalValue - limit));
            return newValue;
        }
    }
}
