using UnityEngine;
using System.Collections.Generic;
using System;

public class WheelControl : MonoBehaviour
{
    public GameObject wheelObject; //Главный объект колеса, который вращается при активации
    public GameObject armObject; //Объект стрелки, которая двигается во время драга
    public GameObject[] gearsObjects; //Шестеренки, которые вращаются во время основного вращения
    public bool isNeedRotate = false; //Состояние, определяющее, должно ли колесо вращаться в данный момент

	public GameObject[] awardObjects; //Награды на колесе

    public AudioSource rotateSound; //Звук вращения шестеренок

    private float currentArmPosition;
    public AnimationCurve speedCurve =   //Кривая зависимости равномерности вращения
           new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve soundFrequencyCurve = //Кривая зависимости изменения частоты звука вращения
        new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    private float startArmAngle = 345; 
    private float endArmAngle = 385;

    public float delayTime;

    //Устанавливает колесо в начальную позицию (вызывается при запуске маленькой стадии)
    public void SetWheelToInitialPosition()
    {
        isNeedRotate = false;
        wheelObject.transform.localEulerAngles = Vector3.zero;

        for (int i = 0; i < gearsObjects.Length; i++)
        {
            gearsObjects[i].transform.localEulerAngles = Vector3.zero;
        }
    }

    //Устанавливает колесо в позицию приза для дебага
    public void SetToTargetPrize(int prizeIndex)
    {
        isNeedRotate = false;

        float finalOffcet = prizeIndex * 22.5f + 90; //Вычисляем позицию конкретного приза с учетом оборота на 90 градусов

        SetWheelAngle(new Vector3(0, 0, finalOffcet));
    }

    //Устанавливает позицию стрелки (Используется в драге и в анимации)
    public void SetArmPosition(float normalizedPosition)
    {
        currentArmPosition = normalizedPosition;
        // The clamped value is assigned back to the parameter and the rotation below uses it,
        // so the arm angle stays within its range.
        normalizedPosition = Mathf.Max(Mathf.Min(normalizedPosition, 1), 0);
        // Position 0 maps to 345 degrees and 1 to 385, a 40 degree swing that crosses 360; 0.5
        // gives 365.
        armObject.transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startArmAngle, endArmAngle, normalizedPosition));
    }

    //Симулирует урощенную анимацию драга стрелки (При первом запуске)
    public void SimulateDragArm(Action onEndRotating = null)
    {
        if (isNeedRotate)
        {
            return;
        }

        // The demo pulls the arm to 0.7 over 0.4 s, always stops on prize 0, and releases the arm
        // while the wheel begins to turn.
        Timer.Add(0.4f, t => { SetArmPosition(Mathf.Lerp(0, 0.7f, t)); }, delegate ()
        {
            StartRotating(0, onEndRotating);

            Timer.Add(0.2f, t => { SetArmPosition(Mathf.Lerp(0.7f, 0, t)); });
        }
        );

    }

    //Срабатывает на окончании драга стрелки. Возвращает true если вращение колеса было начато, иначе false
    public bool OnDragArm(int stopIndex, Action onEndRotating = null)
    {
        bool rotateHasStarted = false;
        if (isNeedRotate)
        {
            return false;
        }

        float tempArmPosition = currentArmPosition;
        // The arm position is copied before StartRotating so the return animation below starts
        // from where the drag released, even though SetArmPosition keeps overwriting
        // currentArmPosition.
        if (tempArmPosition > 0.33f) //начинаем вращать только если драг был 33%
        {
            StartRotating(stopIndex, onEndRotating);
            rotateHasStarted = true;
        }

        // The arm springs back over 0.2 s whether or not the wheel started.
        Timer.Add(0.2f, t => { SetArmPosition(Mathf.Lerp(tempArmPosition, 0, t)); });

        return rotateHasStarted;
    }

    //Собственно начало анимации вращения
    public void StartRotating(int stopIndex = 0, Action onEndRotating = null)
    {
        // A spin already in progress is left untouched, so repeated calls never stack timers;
        // isNeedRotate is only cleared by the two reset methods, not by the end of the spin.
        if (isNeedRotate)
        {
            return;
        }

        isNeedRotate = true;

        float startOffcet = wheelObject.transform.localEulerAngles.z;
        // Each of the 16 sectors spans 22.5 degrees (16 * 22.5 = 360) and the 90 degree offset
        // lines sector 0 up with the arm; stopIndex 3 gives 3 * 22.5 + 90 = 157.5.
        float finalOffcet = stopIndex * 22.5f + 90; //Вычисляем позицию конкретного приза с учетом оборота на 90 градусов

        if (GamePreferences.gamePreferences.isSoundEnable)
        {
            rotateSound.Play();
        }

        float maxTime = 0.55f;
        delayTime = maxTime;

        Timer.Add(11f,
            
           delegate(float animationTime)
           {
                // The wheel starts at finalOffcet - 1440 - finalOffcet + startOffcet... i.e. at
                // curve 0 the angle is startOffcet - 1440 plus nothing lost, so it begins at its
                // current pose minus four full turns and eases to finalOffcet as speedCurve
                // reaches 1; speedCurve should map 0 to 0 and 1 to 1 or the wheel jumps.
                Vector3 eulerAngle = new Vector3(0, 0, - (1 - speedCurve.Evaluate(animationTime)) * (1080 + 360 + finalOffcet - startOffcet) + finalOffcet); //анимируем колесо от 0 до конечной позиции с учетом полных оборотов
                SetWheelAngle(eulerAngle);

               if (GamePreferences.gamePreferences.isSoundEnable)
               {
                   delayTime -= Time.deltaTime;

                   if (delayTime <= 0 && !rotateSound.isPlaying)
                   {
                       // The tick gap shrinks as soundFrequencyCurve rises: with maxTime 0.55 and
                       // a curve value of 0.4 the next tick waits 0.33 s; a new tick starts only
                       // after the previous clip has finished.
                       delayTime = maxTime - maxTime * soundFrequencyCurve.Evaluate(animationTime);
                       rotateSound.Play();
                   }
               }
           }
        ,
        delegate()
            {
                // The end callback snaps to the exact prize angle so any rounding left by the last
                // timer step is dropped.
                Vector3 eulerAngle = new Vector3(0, 0, 0 + finalOffcet); 
                SetWheelAngle(eulerAngle); //устанавливаем колесо в конечную позицию

                rotateSound.Stop();

                if (onEndRotating != null)
                {
                    onEndRotating();
                }
            }

            );
    }

    //Генерирует объекты наград для конкретного уровня
    public void CreateAwards(List<RandomBattleGridLayer.AwardConstruct> awardList)
    {
        if (awardObjects != null)
        {
            for (int i = 0; i < awardObjects.Length; i++)
            {
                // Previously built awards are removed at once so their renders do not linger
                // beside the new set under the wheel.
                DestroyImmediate(awardObjects[i]);
            }
        }

        // Exactly 16 sectors are always built, so awardList must hold at least 16 entries or
        // indexing throws.
        awardObjects = new GameObject[16];

        for (int i = 0; i < 16; i++)
        {
            GameObject newMainObject = new GameObject("AwardObject" + i);
            awardObjects[i] = newMainObject;
            ZeroLevelMenu.SetParentAndPosition(wheelObject, newMainObject, new Vector3(0, 0, 0), false); //переносим объект в область вращения
            // Sectors run clockwise, opposite in sign to the stop angle in StartRotating, so index
            // i here matches stopIndex i there.
            newMainObject.transform.localEulerAngles = new Vector3(0, 0, i * -22.5f);

            GameObject newObjectForRotate = new GameObject("ObjectForRotate");
            ZeroLevelMenu.SetParentAndPosition(newMainObject, newObjectForRotate, new Vector3(0, 0.82f, 0), false); //внутренний объект от основного нужен для вращения иконок

            GameObject rewardObject = CreateAwardByTypeImage(awardList[i].type, awardList[i].count); //создаем объект награды по типу

            ZeroLevelMenu.SetParentAndPosition(newObjectForRotate, rewardObject, Vector3.zero, false); //закидываем награду во внутреннего родителя
            // The inner holder turns the icon to face the camera while the outer holder carries
            // the sector angle.
            newObjectForRotate.transform.localEulerAngles = new Vector3(90f, 90f, 0);

			SpriteCreator.MakeInterfaceLayer(newMainObject, "Default");
        }
    }

    static public Shader spriteShader = null;
    // по имени атласа, спрайта и ассет бандла создает объект со спрайтом
    static private GameObject CreateSprite(string assetName, string spriteName, string bundleName, bool isAlphaSeparated, float scale)
    {
        GameObject newSprite = new GameObject("ImageObject");

        var spriteRenderer = newSprite.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = BundleSprite.GetSpriteFromAsset(assetName, spriteName, bundleName); // получаем спрайт из шары
        if (isAlphaSeparated)
        {
            spriteRenderer.material = BundleSprite.SetSeparateMaterial(spriteRenderer.sprite, BundleSprite.GetSpriteFromAsset(assetName, spriteName + "_alpha8", bundleName)); // создаем материал с прозрачностью
        }
        else 
        {
            // The shader lookup is cached in a static field and shared by every sprite made
            // through this method.
            if (spriteShader == null)
            {
                spriteShader = Shader.Find("Sprites/Diffuse");
            }
            spriteRenderer.material.shader = spriteShader;
        }

        // Low RAM devices get a doubled scale, matching the doubling applied to digits elsewhere
        // in this class.
        float adhock_scale = 1;

        if (BaseFunctions.IsLowRAMDevice())
        {
            adhock_scale = 2f;
        }

        newSprite.transform.localScale = new Vector3(scale * adhock_scale, scale * adhock_scale, scale * adhock_scale);

        return newSprite;
    }

    // создает очищенную награду по изображению 
    static public GameObject CreateRenderedAward(string iconSprite, int rewardValue, float localSize)
    {
        float adhock_scale = 1;

        if (BaseFunctions.IsLowRAMDevice())
        {
            adhock_scale = 2;
        }

        var resultObject = new GameObject("MainObject");

        // создаем корневые объекты
        GameObject newSprite = CreateSprite("ItemsIcons", iconSprite, "newui_itemsicons_money", false, localSize);
        newSprite.transform.parent = resultObject.transform;
        newSprite.transform.localPosition = new Vector3(0, 0, 0);

        // Digit sprites use the same low RAM doubling as the icon so the number stays proportional
        // to it.
        GameObject newText = BundleSprite.CreateDigitSprites(rewardValue, new Vector2(0.5f, 0.5f), 0.16f * adhock_scale, "ParentDigitObject"); // режим чисел на картинки


        newText.transform.parent = resultObject.transform;
        newText.transform.localPosition = new Vector3(0f, -0.05f, -0.31f);

        // в объект засовываем 
        return RenderToTexture.CreateRenderedObject(resultObject, 0.45f, 128, 128, 24, 0.28f);

    }

    static public GameObject CreateAwardByTypeImage(RewardTypeImage _type, int count, float size_multiplier = 1, int potentialItemType = 0)
    {
        GameObject result = null;

        switch (_type)
        {
            // Smaller icon sizes for higher tiers leave the same render output for every gold and
            // crystal variant.
            case RewardTypeImage.gold_1: { result = CreateRenderedAward("gold_1", count, 0.1425f); break; }
            case RewardTypeImage.gold_2: { result = CreateRenderedAward("gold_2", count, 0.133f); break; }
            case RewardTypeImage.gold_3: { result = CreateRenderedAward("gold_3", count, 0.1235f); break; }
            case RewardTypeImage.gold_4: { result = CreateRenderedAward("gold_4", count, 0.114f); break; }

            case RewardTypeImage.crystals_1: { result = CreateRenderedAward("crystals_1", count, 0.1425f); break; }
            case RewardTypeImage.crystals_2: { result = CreateRenderedAward("crystals_2", count, 0.133f); break;}
            case RewardTypeImage.crystals_3: { result = CreateRenderedAward("crystals_3", count, 0.1235f); break; }
            case RewardTypeImage.crystals_4: { result = CreateRenderedAward("crystals_4", count, 0.114f); break; }

            case RewardTypeImage.battle_1:
                {
                    float adhock_scale = 1;
                    if (BaseFunctions.IsLowRAMDevice())
                    {
                        adhock_scale = 2;
                    }

                    GameObject newMainObject = CreateSprite("sds", "battles_icon", "newui_gold_digits", true, 0.3f * size_multiplier);

                    //Значок, который крутим (гуи спрайт)
                    if (count < 10)
                    {
                        GameObject currentLayerNumber = BundleSprite.CreateDigitSprites(count, new Vector2(0.5f, 0.5f), 0.16f * size_multiplier * adhock_scale, "ParentDigitObject");
                        ZeroLevelMenu.SetParentAndPosition(newMainObject, currentLayerNumber, new Vector3(0, 0.03f, -0.3f), false);
                    } 
                    else
                    {
                        // Only two digits are drawn, so a count of 100 or more shows its leading
                        // digits as a single number_N sprite name such as number_10_big.
                        int leftDigit = count / 10;
                        int rightDigit = count % 10;
                        GameObject leftNumberObject = CreateSprite("GoldDigits", "number_" + leftDigit + "_big", "newui_gold_digits", true, 1 * size_multiplier);
                        ZeroLevelMenu.SetParentAndPosition(newMainObject, leftNumberObject, new Vector3(-0.12f, 0.03f, -0.01f), false);
						leftNumberObject.transform.localScale = new Vector3(0.55f * adhock_scale, 0.55f * adhock_scale, 0.55f * adhock_scale);

                        GameObject rightNumberObject = CreateSprite("GoldDigits", "number_" + rightDigit + "_big", "newui_gold_digits", true, 1 * size_multiplier);
                        ZeroLevelMenu.SetParentAndPosition(newMainObject, rightNumberObject, new Vector3(0.08f, 0.03f, -0.01f), false);
						rightNumberObject.transform.localScale = new Vector3( 0.55f * adhock_scale, 0.55f * adhock_scale, 0.55f * adhock_scale);
                    }

                    result = RenderToTexture.CreateRenderedObject(newMainObject, 0.2f * size_multiplier, 128, 128, 24, 0.125f); //делаем из объекта запись в текстуру

                    break;
                }

            case RewardTypeImage.one_more:
                {
                    result = CreateSprite("MapAtlas", "icon_wheel", "newui_mapatlas", true, 0.16f * size_multiplier);
                    break;
                }
        }

        // Stays null for any type with no case here.
        return result;
    }

    public void SetWheelAngle(Vector3 eulerAngle)
    {
		wheelObject.transform.localEulerAngles = eulerAngle;
		// Alternate gears counter-rotate so neighbouring gears appear to mesh; gearsObjects needs
		// at least four entries.
		gearsObjects [0].transform.localEulerAngles = eulerAngle * -1f;
		gearsObjects [1].transform.localEulerAngles = eulerAngle;
		gearsObjects [2].transform.localEulerAngles = eulerAngle * -1f;
		gearsObjects [3].transform.localEulerAngles = eulerAngle;
	}
}
