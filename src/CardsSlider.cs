/*
 * Builds and runs a horizontally scrolling carousel of skill cards: CreateSlider makes the card
 * objects, cost and lock markers, two arrow buttons, three clickable slot buttons and a wide drag
 * area, and registers their input callbacks. Taps, swipes and arrow presses write pointer
 * positions and offsets into instance fields. Update smooths those offsets into
 * currentSliderOffset and then commits them into allSliderOffset. Each step calls RepaintShields,
 * which turns the offsets into a whole-card globalOffset and places every card in wrap-around
 * order. Static fields (currentScript, cardsInSlider, countCards, elementDistance, drag state) are
 * shared with the static helpers and other menus, so CreateSlider must run before
 * UpdateCardsInSlider or UpdateCardsColor have any effect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Карусель Shield
/// </summary>
public class CardsSlider : MonoBehaviour 
{
	/// <summary>
	/// Количество карт в атласе
	/// </summary>
	public const int CARDS_IN_ATLAS = 7;

	/// <summary>
	/// Все карты слайдера
	/// </summary>
	public GameObject[] cardsObjects;
	/// <summary>
	/// Cached transforms of cardsObjects, same index; RepaintShields moves cards through this array
	/// rather than through the GameObjects.
	/// </summary>
	public Transform[] cardsObjectsTransforms;
	public GameObject[] childGameObjets;
	/// <summary>
	/// Three invisible buttons at x = -elementDistance, 0 and +elementDistance; the last character
	/// of each name is the slot digit 0..2 that OnShieldsSelect parses.
	/// </summary>
	public GameObject[] slotButton;
	/// <summary>
	/// Катринки каждой карты (для того чтобы их затемнить, если карта не открыта)
	/// </summary>
	public Renderer[] cardRenderers;	
	/// <summary>
	/// Надпись должится на такое количество призовых очков для активация скилла
	/// </summary>
	public GameObject[] costObjects;
	/// <summary>
	/// Иконки замка заблокированых карт
	/// </summary>
	public GameObject[] lockObjects;
	/// <summary>
	/// Каждая картинка скилла
	/// </summary>
	public Material[] childGameObjetsMaterials;
	/// <summary>
	/// Надписи названий скиллов
	/// </summary>
	public TextMesh[] cardsCaptions;
	/// <summary>
	/// Надо ли запускать анимацию карусели
	/// </summary>
	public bool isMoveStarted;
	/// <summary>
	/// Надо ли запускать анимацию продолжения карусели
	/// </summary>
	public bool isNeedContinue;
	/// <summary>
	/// Список карт в колоде
	/// </summary>
	public static List<int> cardsInSlider = new List<int>();
	/// <summary>
	/// Дистанция между карт в 3D мире
	/// </summary>
	public static float elementDistance = 2.4f;
	/// <summary>
	/// True while a copy of a card follows the pointer; set by a mostly vertical drag in
	/// OnShieldsSelect and cleared on release.
	/// </summary>
	public static bool isDragMode = false;
	/// <summary>
	/// Atlas index of the dragged card, taken from cardsInSlider through the same wrap formula used
	/// for taps.
	/// </summary>
	public static int draggingCardId;
	/// <summary>
	/// Переносимая карта
	/// </summary>
	public static GameObject dragCard;
	/// <summary>
	/// Количество карт в слайдере
	/// </summary>
	private int elementsCount;
	/// <summary>
	/// Потолок от деления количества действующих карт на 2
	/// </summary>
	private int ceilElementsCount;
	/// <summary>
	/// Number of cards currently in the carousel and the modulus for every wrap calculation;
	/// CreateSlider sets it to CARDS_IN_ATLAS and UpdateCardsInSlider lowers it by the number of
	/// equipped cards.
	/// </summary>
	public static int countCards = 0;
	/// <summary>
	/// Instance made by the latest CreateSlider call; the static methods act only through it.
	/// </summary>
	public static CardsSlider currentScript;
	/// <summary>
	/// Slot digit under the finger when a card drag began; the wide drag area forwards its non-move
	/// events to this slot's button.
	/// </summary>
	public static int lastSelectedSlot = 0;
	/// <summary>
	/// Slot of the last tap; RepaintShields resets it to 1, the middle slot, whenever the centred
	/// card changes.
	/// </summary>
	public static int lastClickedSlot = 0;
	/// <summary>
	/// Multiplier OnEnable uses to set allSliderOffset; it is put back to 1 after each use.
	/// </summary>
	public int lastSelectedItem = 1;
	/// <summary>
	/// Позиция миши в момент нажатия 
	/// </summary>
	public Vector3 startPosition = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Позиция миши в следующем кадре
	/// </summary>
	public Vector3 endPosition = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Separates a swipe from a tap: set once the pointer has moved past its first frames (or while
	/// an animation runs) and read at release.
	/// </summary>
	public bool isMovingFinger;	
	/// <summary>
	/// Distance still left to animate when a tap interrupted movement; Update subtracts it from
	/// startPosition.x so the new drag continues from the visible position.
	/// </summary>
	private float lastValue;
	/// <summary>
	/// Keeps Update interpolating after a tap froze a moving carousel, even without pointer
	/// movement.
	/// </summary>
	public bool isLastExist;
	/// <summary>
	/// Вектор смещения
	/// </summary>
	public Vector2 currentSliderOffset = new Vector2(0f, 0f);
	/// <summary>
	/// Previous smoothed offset, the state of the exponential filter in Update.
	/// </summary>
	public Vector2 lastOffset = new Vector2(0f, 0f);
	/// <summary>
	/// Committed scroll in world units; Update adds each finished move here and rounds x to 0.1.
	/// </summary>
	public Vector2 allSliderOffset = new Vector2(0f, 0f);
	/// <summary>
	/// Filter weights summing to 1: each frame offset = 0.75*old + 0.25*target, so a 2.4 target
	/// from 0 gives 0.6, 1.05, 1.39 and so on.
	/// </summary>
	private float value1 = 0.75f;
	private float value2 = 0.25f;
	/// <summary>
	/// Позиция перетаскиваемой карты
	/// </summary>
	private Vector3 dragCardPosition = new Vector3();
	
	/// <summary>
	/// Индексы карт видимых в данный момент слайдером
	/// </summary>
	private int[] visibleCards = new int[3];
	
	/// <summary>
	/// Список карт, которые нужно будет анимировать разлочивания
	/// </summary>
	public List<int> needAnimatedLocks = new List<int>();
	/// <summary>
	/// True while the three-phase unlock animation runs for currentAnimatedLock; it blocks
	/// scrolling and further lock searches in Update.
	/// </summary>
	public bool isNeedStartAnimateLock = false;
	/// <summary>
	/// Atlas index whose lock and cost objects are being animated.
	/// </summary>
	public int currentAnimatedLock;
	/// <summary>
	/// Runs from 0 to 3*scaleTime; each scaleTime span is one animation phase.
	/// </summary>
	private float lockAnimationTimer = 0f;
	private float scaleTime = 0.75f; // время анимации
	
	/// <summary>
	/// Scroll measured in whole cards, rounded; positive when the carousel has moved left
	/// (allSliderOffset negative).
	/// </summary>
	private int globalOffset;
	/// <summary>
	/// Wrapped index last used to pick the main card; compared with globalOffset to detect a change
	/// of centre card.
	/// </summary>
	private int lastGlobalOffset;
	/// <summary>
	/// globalOffset wrapped into 0..countCards-1; added to each card's list position to get its
	/// place on the ring.
	/// </summary>
	private int currentOffset;
	private Vector3 tempLoacalPos = new Vector3();
	/// <summary>
	/// Scale factor applied to cards beyond the visible three.
	/// </summary>
	private float alphaValue;
	private Color tempColor = new Color(1,1,1,1);
	
	//##################################################################################################
	//################################         ПОЗИЦИОНИРОВАНИЕ        #################################
	//##################################################################################################
	/// <summary>
	/// Создает карусель карт
	/// </summary>
	/// <param name='sliderName'>
	/// Slider name.
	/// </param>
	/// <param name='spriteObjects'>
	/// Sprite objects.
	/// </param>
	public static GameObject CreateSlider(string sliderName, GameObject[] spriteObjects)
	{
		// Starts from the full atlas; UpdateCardsInSlider below removes equipped cards and lowers
		// the count.
		countCards = CARDS_IN_ATLAS;
		GameObject slider = new GameObject(sliderName);
		CardsSlider.currentScript = slider.AddComponent<CardsSlider>();
		
		// Every per-card array is indexed by atlas index, so it stays sized for all cards even
		// after cards leave the carousel.
		CardsSlider.currentScript.elementsCount = countCards;
		CardsSlider.currentScript.cardsObjects = new GameObject[countCards];
		CardsSlider.currentScript.cardsObjectsTransforms = new Transform[countCards];
		CardsSlider.currentScript.cardRenderers = new Renderer[countCards];
		CardsSlider.currentScript.costObjects = new GameObject[countCards];
		CardsSlider.currentScript.lockObjects = new GameObject[countCards];
		CardsSlider.currentScript.childGameObjets = new GameObject[countCards * 3];
		CardsSlider.currentScript.childGameObjetsMaterials = new Material[countCards * 3];
		CardsSlider.currentScript.cardsCaptions = new TextMesh[countCards];
		// Slot buttons get the card sprite size times 0.6, the same scale passed to CreateCard.
		Vector2 slotSize = SpriteCreator.GetSpriteSize("Atlases/Cards", "card_100.png");
			
		slotSize *= 0.60f;
		// Spacing grows with screen aspect relative to 4:3: at 16:9, (2.4+0.2)*1.7777/1.3333 =
		// 3.47, rounded to 3.5; at 4:3 it is 2.6. This line starts from the current static value,
		// while the resize handler below restarts from 2.4 and clamps the aspect.
		CardsSlider.elementDistance = Mathf.Round((CardsSlider.elementDistance + 0.2f) * SpriteCreator.orthoCamera.aspect / 1.3333f * 10f) / 10f;
			
		for (int i = 0; i < countCards; i++)
		{
			// Card i shows atlas card i; this first position is replaced by RepaintShields at the
			// end of this method.
			currentScript.cardsObjects[i] = MainMenu.CreateCard("Card" + i.ToString(), i, 0.6f);
			// The list may hold duplicates here if it was not empty; UpdateCardsInSlider at the
			// end clears and rebuilds it.
			CardsSlider.cardsInSlider.Add(i);
			currentScript.cardsObjects[i].transform.parent = slider.transform;
			currentScript.cardsObjects[i].transform.localPosition = new Vector3(- elementDistance + (i) * elementDistance, 0.0f, 0f);
			currentScript.cardsObjectsTransforms[i] = currentScript.cardsObjects[i].transform;
			// The renderer named CardPicture is the one UpdateCardsColor tints; if no child has
			// that name the entry stays null.
			Renderer[] childRenderers = currentScript.cardsObjects[i].GetComponentsInChildren<Renderer>();
			for (int j = 0; j < childRenderers.Length; j++)
			{
				if (childRenderers[j].name == "CardPicture")
				{
					currentScript.cardRenderers[i] = childRenderers[j];	
					break;
				}
			}
			// Status 0 means locked (UpdateCardsColor treats 1 as unlocked), so only locked cards
			// get a cost marker here.
			if (MainInterface.playerPreferences.skillsUnlockStatus[i] == 0)
			{
				// каждую неразлоченную карту надо пометить объектом с ценой (кроме карт которые надо КУПИТЬ за реальные деньги)
				currentScript.costObjects[i] = new GameObject("CostObject");
				currentScript.costObjects[i].transform.parent = currentScript.cardsObjects[i].transform;
				currentScript.costObjects[i].transform.localPosition = new Vector3(0f,-0.14f, -0.1f);
				
				// наводим иконку золота
				GameObject goldIcon = SpriteCreator.CreateSpriteFromAtlas("GoldIcon", "Atlases/Interface2", "gold_small.png");
				goldIcon.transform.parent = currentScript.costObjects[i].transform;
				goldIcon.transform.localPosition = new Vector3(0f, 0.3f, 0.0f);
				
				// надпись с количеством очков
				GameObject captionObject;				
				captionObject = SpriteCreator.createTextLabel("CardCost", "20 000", 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow);

				captionObject.transform.parent = currentScript.costObjects[i].transform;
				captionObject.transform.localPosition = new Vector3(0f, - 0.35f, 0f);
			}
		}
		
		// ############ делаем стрелочки влево и вправо ############ //
		GameObject arrowLeft = SpriteCreator.CreateSpriteFromAtlas(sliderName + "_LeftArrow", "Atlases/Interface2", "arrow_dark.png");
		arrowLeft.transform.parent = slider.transform;
					
		// The left arrow's resize handler also recomputes spacing from 2.4, clamping the aspect to
		// 4:3..16:9, and resets allSliderOffset, which scrolls the carousel back to its start
		// before repainting; the right arrow and slot handlers read the spacing set here.
		OnResize.AddTrackedObject(arrowLeft.transform, delegate(Transform objectTransform)
		{
			elementDistance = 2.4f;
			CardsSlider.elementDistance = Mathf.Round((CardsSlider.elementDistance + 0.2f) * Mathf.Max(Mathf.Min(SpriteCreator.orthoCamera.aspect, 1.7777f), 1.3333f) / 1.3333f * 10f) / 10f;
			
			currentScript.allSliderOffset = Vector2.zero;
			currentScript.RepaintShields();
			// Placed one and a half spacings left of centre plus margins, outside the three
			// visible cards.
			objectTransform.localPosition = new Vector3(- (CardsSlider.elementDistance * 1.5f + 0.2f) - 0.15f, 0f, -0.5f);
		});
		
		MouseInput.MakeButton(arrowLeft, arrowLeft.renderer.bounds.size.x, 1.5f, currentScript.OnArrowLeft);
		(arrowLeft.collider as BoxCollider).size = new Vector3(0.5f, 0.9f, 2.5f);
		
		GameObject arrowRight = SpriteCreator.CreateSpriteFromAtlas(sliderName + "_RightArrow", "Atlases/Interface2", "arrow_dark.png", false, true);
		arrowRight.transform.parent = slider.transform;
					
		OnResize.AddTrackedObject(arrowRight.transform, delegate(Transform objectTransform)
		{
			objectTransform.localPosition = new Vector3(CardsSlider.elementDistance * 1.5f + 0.2f + 0.15f, 0f, -0.5f);
		});
		
		MouseInput.MakeButton(arrowRight, arrowRight.renderer.bounds.size.x, 1.5f, currentScript.OnArrowRight);	
		(arrowRight.collider as BoxCollider).size = new Vector3(0.5f, 0.9f, 2.5f);			
		// ############ делаем стрелочки влево и вправо ############ //
		
		currentScript.slotButton = new GameObject[3];
		// даем видимым в данный момент 3 карты возможность клика
		for (int i = 0; i < 3; i++)
		{
			// The prefix "SliderCardSlot" is 14 characters, so Substring(14,1) in the resize
			// handler reads the slot digit.
			currentScript.slotButton[i] = new GameObject("SliderCardSlot" + i.ToString());
			currentScript.slotButton[i].transform.parent = slider.transform;
			
			OnResize.AddTrackedObject(currentScript.slotButton[i].transform, delegate(Transform objectTransform) 
			{
				int index = int.Parse(objectTransform.name.Substring(14,1));
				// Slots sit at -d, 0 and +d, matching the three visible card positions.
				objectTransform.transform.localPosition = new Vector3(- elementDistance + (index) * elementDistance, 0.0f, 0f);
			});
			
			MouseInput.MakeButton(currentScript.slotButton[i], slotSize.x, slotSize.y, currentScript.OnShieldsSelect);
		}
		
		// The wide area on the slider root sends non-move events to the slot in lastSelectedSlot;
		// move events only mark a swipe once the pointer has moved late, without starting a card
		// drag.
		MouseInput.MakeButton(slider, SpriteCreator.getRealSizeX(0.6666f), 3.5f, 
		delegate(GameObject clickedObject, MouseInput.MouseState currentMouseState)
		{
			if (currentMouseState != MouseInput.MouseState.Moved)
			{
				currentScript.OnShieldsSelect(currentScript.slotButton[CardsSlider.lastSelectedSlot], currentMouseState);
			}
			else
			{
				if (MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].isMouseLateMoved && !currentScript.isMovingFinger)
				{
					currentScript.isMovingFinger = true;
				}
			}
		});	
		
		(slider.GetComponent<BoxCollider>()).center = new Vector3(0.0f, 0.0f, 1.0f);
		
		// Removes equipped cards and repaints, which also picks the centred main card.
		CardsSlider.UpdateCardsInSlider();
		currentScript.RepaintShields();
		
		return slider;
	}
	
	//##################################################################################################
	//####################################         ТЕКСТУРЫ        #####################################
	//##################################################################################################
	
	/// <summary>
	/// Обновляет цвет карт в зависимости от количества побед
	/// </summary>
	public static void UpdateCardsColor()
	{
		// Returns quietly when called before any slider exists.
		if (currentScript == null || currentScript.cardRenderers == null)
		{
			// 0 не будет ошибки и если не создается еще скролл карт
			return;
		}
			
		// Covers every atlas card, including cards currently removed from the carousel.
		for (int i = 0; i < CardsSlider.CARDS_IN_ATLAS; i++)
		{
			// Unlocked cards are shown at full colour and lose their cost marker.
			if (MainInterface.playerPreferences.skillsUnlockStatus[i] == 1)
			{
				currentScript.cardRenderers[i].material.color = Color.white;
				// можно 2 раза не добавлять
				if (currentScript.costObjects[i] !=null)
				{
					GameObject.Destroy(currentScript.costObjects[i]);
				}
			}
			else
			{
				// Locked cards are darkened to 80/255 grey.
				currentScript.cardRenderers[i].material.color = new Color(80f/255f, 80f/255f, 80f/255f, 1f);

				// A card that needs more wins than the player has gets a lock icon instead of a
				// cost; indices past the end of countWinsToUnlock never take this branch. Old lock
				// and cost objects are destroyed first so repeated calls don't stack them.
				if (i < BaseSkill.countWinsToUnlock.Length && BaseSkill.countWinsToUnlock[i] > MainInterface.playerPreferences.countWins)
				{
					// какуето карту надо только открыть победами!
					if (currentScript.lockObjects[i] != null)
					{
						GameObject.Destroy(currentScript.lockObjects[i]);
					}
					
					if (currentScript.costObjects[i] != null)
					{
						GameObject.Destroy(currentScript.costObjects[i]);
					}
					
					currentScript.lockObjects[i] = SpriteCreator.CreateSpriteFromAtlas("LockIcon", "Atlases/Interface2", "lock.png");
					currentScript.lockObjects[i].transform.parent = currentScript.cardsObjects[i].transform;
					currentScript.lockObjects[i].transform.localPosition = new Vector3(0f, -0.14f, -0.1f);
					currentScript.lockObjects[i].layer = LayerMask.NameToLayer("Interface");
					currentScript.lockObjects[i].transform.localScale = Vector3.one;
				}
				else
				{				
					// Enough wins: the cost marker is rebuilt from scratch on every call.
					if (currentScript.costObjects[i] != null)
					{
						GameObject.Destroy(currentScript.costObjects[i]);
					}

					// каждую неразлоченную карту надо пометить объектом с ценой (кроме карт которые надо КУПИТЬ за реальные деньги)
					currentScript.costObjects[i] = new GameObject("CostObject");
					currentScript.costObjects[i].transform.parent = currentScript.cardsObjects[i].transform;
					currentScript.costObjects[i].transform.localPosition = new Vector3(0f, -0.14f, -0.1f);
					currentScript.costObjects[i].layer = LayerMask.NameToLayer("Interface");
					
					// наводим иконку золота
					GameObject goldIcon = SpriteCreator.CreateSpriteFromAtlas("GoldIcon", "Atlases/Interface2", "gold_small.png");
					goldIcon.transform.parent = currentScript.costObjects[i].transform;
					goldIcon.transform.localPosition = new Vector3(0f, 0.3f, 0.0f);
					goldIcon.layer = LayerMask.NameToLayer("Interface");

					// надпись с количеством очков
					GameObject captionObject;
					captionObject = SpriteCreator.createTextLabel("CardCost", "20 000", 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow);	
					captionObject.transform.parent = currentScript.costObjects[i].transform;
					captionObject.transform.localPosition = new Vector3(0f, - 0.35f, 0f);
					captionObject.layer = LayerMask.NameToLayer("Interface");

					// A lock icon still present means the card has just reached its win count; the
					// cost marker starts at zero scale and the card is queued for the unlock
					// animation in Update, which removes the lock.
					if (currentScript.lockObjects[i] != null)
					{
						currentScript.costObjects[i].transform.localScale = Vector3.zero;
						goldIcon.transform.localScale = Vector3.zero;
						captionObject.transform.localScale = Vector3.zero;
						currentScript.needAnimatedLocks.Add(i);
					}
					else
					{
						currentScript.costObjects[i].transform.localScale = Vector3.one;
						goldIcon.transform.localScale = Vector3.one;
						captionObject.transform.localScale = Vector3.one;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Обновить карты в слайдере
	/// </summary>
	public static void UpdateCardsInSlider()
	{
		if (currentScript != null)
		{
			// Rebuilds the list as 0..n-1 before removing equipped cards.
			CardsSlider.cardsInSlider.Clear();
			for (int i = 0; i < currentScript.cardsObjects.Length; i++)
			{
				cardsInSlider.Add(i);	
			}
			
			// activeSkills holds 1-based ids (card index + 1); each match is parked at x = -15 and
			// dropped from the list, at most one card per active entry.
			for (int i = 0; i < MainInterface.playerPreferences.activeSkills.Length; i++)
			{
				for (int j = 0; j < cardsInSlider.Count; j++)
				{
					if (cardsInSlider[j] + 1== MainInterface.playerPreferences.activeSkills[i])
					{
						// отсылаем карту в бездну
						currentScript.cardsObjects[cardsInSlider[j]].transform.localPosition = new Vector3(-15f, 0f, 0f);
						cardsInSlider.RemoveAt(j);
						break;
					}					
				}
			}
			// With 7 cards and 2 equipped, countCards and elementsCount become 5.
			CardsSlider.countCards = CardsSlider.cardsInSlider.Count;			
			CardsSlider.currentScript.elementsCount = CardsSlider.countCards;
			CardsSlider.currentScript.RepaintShields();
		}
	}
	
    /// <summary>
    /// Callback для нажатия на левую стрелку в слайдере
    /// </summary>
    /// <param name='clickedObject'>
    /// Clicked object.
    /// </param>
    /// <param name='currentMouseState'>
    /// Current mouse state.
    /// </param>
	public void OnArrowLeft(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		// Only the press counts; release and move events are ignored.
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			Debug.Log("OnArrowLeft");
			// Moving endPosition right lowers startPosition - endPosition by one spacing, so the
			// target offset moves the cards one place right; isNeedContinue makes Update animate
			// and commit it, and isMoveStarted false stops Update from overwriting endPosition
			// with the pointer.
			this.endPosition.x += CardsSlider.elementDistance;
			this.isMoveStarted = false;
			this.isNeedContinue = true;
			
			RepaintShields();
		}
	}
	
    /// <summary>
    /// Callback для нажатия на правую стрелку в слайдере
    /// </summary>
    /// <param name='clickedObject'>
    /// Clicked object.
    /// </param>
    /// <param name='currentMouseState'>
    /// Current mouse state.
    /// </param>
	public void OnArrowRight(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			Debug.Log("OnArrowRight");
			// Mirror of OnArrowLeft: the target offset grows by one spacing, so the cards move one
			// place left; repeated presses before the commit add up.
			this.endPosition.x += -CardsSlider.elementDistance;
			this.isMoveStarted = false;
			this.isNeedContinue = true;
			
			RepaintShields();
		}		
	}
	
	/// <summary>
	/// Callback для нажатия на любую карту в слайдере
	/// </summary>
	/// <param name='clickedObject'>
	/// Clicked object.
	/// </param>
	/// <param name='currentMouseState'>
	/// Current mouse state.
	/// </param>
	//Динаній скрол
	public void  OnShieldsSelect(GameObject clickedObject, MouseInput.MouseState currentMouseState) 
	{
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			this.isMovingFinger = false; // тут сбрасываем ФЛАГ стягивания перед нажатием	
			
			//  BUGFIX: если мы нажали ТАП когда карусель еще двигается, то перекрываем движение
			if (this.isMoveStarted || this.isNeedContinue)
			{
				this.lastValue = this.startPosition.x - this.endPosition.x - this.currentSliderOffset.x;
				this.allSliderOffset += new Vector2(this.startPosition.x - this.endPosition.x, this.startPosition.y - this.endPosition.y);
				this.currentSliderOffset.x = -this.lastValue;
				this.currentSliderOffset.y = -this.lastValue;
				this.lastOffset = this.currentSliderOffset;
				this.isLastExist = true;
			}
			
			// Without a pending move the per-gesture state is cleared; after a freeze above,
			// isNeedContinue is still true here, so the frozen offsets are kept.
			if (!this.isNeedContinue)
			{
				this.lastValue = 0f;
				this.currentSliderOffset = Vector2.zero;
				this.lastOffset = Vector2.zero;
				this.isLastExist = false;
			}
			
			// Tells Update to track the pointer from this press.
			this.isMoveStarted = true;
			this.isNeedContinue = false;
		}
		else if (currentMouseState == MouseInput.MouseState.Moved)
		{
			// правильнее с третьего кадра в котором все еще зажата кнопка (первый и второй короткие, могут означать случайный сдвиг)
			if (MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].isMouseLateMoved && !this.isMovingFinger && (MainInterface.playerPreferences.isCardsGuideComplete || HelpCardsMenu.isNeedRepeatEquipCard || HelpCardsMenu.isEquipCardSimulationPaused))
			{			
				this.isMovingFinger = true;
				
				// тянем перетаскиваемую карту
				if (!CardsSlider.isDragMode && Mathf.Abs(MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].deltaClickMousePositionX) < Mathf.Abs(MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].deltaClickMousePositionY))
				{
					lastSelectedSlot = int.Parse(clickedObject.name.Substring(clickedObject.name.Length - 1));
					
					// Maps the slot to a list position: with 7 cards and globalOffset 0, slot 0
					// gives offset 1 and position (7-1)%7 = 6, slot 1 gives 0, and slot 2 gives -1
					// and position 1, matching where RepaintShields places those cards.
					int offset = globalOffset + 1 - (int.Parse(clickedObject.name.Substring(clickedObject.name.Length - 1)));  
					
					if (offset < 0)
					{
						CardsSlider.draggingCardId = cardsInSlider[Mathf.Abs(offset % countCards)];
					}
					else
					{						
						CardsSlider.draggingCardId = cardsInSlider[Mathf.Abs(Mathf.Abs(countCards - offset % countCards) % countCards)];					
					}
					SkillsMenu.RecreateMainCard(CardsSlider.draggingCardId);
					
					CardsSlider.isDragMode = true;
					
					// Ids at or past the atlas size use the sprite of index CARDS_IN_ATLAS.
					if (CardsSlider.draggingCardId < CARDS_IN_ATLAS)
					{
						CardsSlider.dragCard = SpriteCreator.CreateSpriteFromAtlas("DraggedCard", "Atlases/Cards", "card_10" + (CardsSlider.draggingCardId).ToString() + ".png", 0.5f);
					}
					else
					{
						CardsSlider.dragCard = SpriteCreator.CreateSpriteFromAtlas("DraggedCard", "Atlases/Cards", "card_10" + (CARDS_IN_ATLAS).ToString() + ".png", 0.5f);
					}
					
					// A locked card's dragged copy is greyed like its carousel card.
					if (MainInterface.playerPreferences.skillsUnlockStatus[CardsSlider.draggingCardId] == 0)
					{
						CardsSlider.dragCard.renderer.material.color = new Color(80f/255f, 80f/255f, 80f/255f, 1f);
					}
					CardsSlider.dragCard.layer = LayerMask.NameToLayer("Interface");
				}
			}
		}
		else if ((currentMouseState == MouseInput.MouseState.ButtonUp)||(currentMouseState == MouseInput.MouseState.ButtonNone))
		{
			if (this.isMovingFinger && !CardsSlider.isDragMode)
			{
				if (this.isMoveStarted && !this.isNeedContinue) // проверяем что карусель никуда еще не едет для интерполяции позиции
				{
					// Snaps a swipe to whole cards. With d = 2.4 and delta = start - end = 5.0,
					// the remainder 0.2 is under 1.2, so end moves by 0.2 and the delta becomes
					// 4.8 (two cards). With delta 6.2 the remainder is 1.4, so end becomes end -
					// 2.4 + 1.4 and the delta becomes 7.2 (three cards).
					if (Mathf.Abs(this.startPosition.x - this.endPosition.x) % elementDistance < CardsSlider.elementDistance / 2f)
					{
						this.endPosition.x += (this.startPosition.x - this.endPosition.x) % elementDistance;
					}
					else
					{
						if (startPosition.x - endPosition.x > 0f)
						{
							this.endPosition.x = this.endPosition.x - CardsSlider.elementDistance + (this.startPosition.x - this.endPosition.x) % elementDistance;
						}
						else
						{
							this.endPosition.x = this.endPosition.x + CardsSlider.elementDistance + (this.startPosition.x - this.endPosition.x) % elementDistance;
						}
					}
					
					// Update then animates to the snapped target and commits it.
					this.isNeedContinue = true;
				}
			}	
			else if (CardsSlider.isDragMode)
			{
				// разместить перетаскиваемую карту
				RaycastHit hit;
				// Casts from the release point; a hit on an object whose name contains
				// "ActiveCard" is passed to SkillsMenu as a button-up, and the dragged copy is
				// destroyed whether or not anything was hit.
				Ray ray = SpriteCreator.orthoCamera.ScreenPointToRay(new Vector3(MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].curentMousePositionX, MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].curentMousePositionY, 0));	
				
				Debug.DrawRay(ray.origin, ray.direction * 10, Color.green);
				
				if (Physics.Raycast(ray, out hit, 1000f) && hit.transform.name.Contains("ActiveCard"))
				{
					// если разместили карту в нужном месте
					SkillsMenu.OnSkillPressed(hit.transform.gameObject, MouseInput.MouseState.ButtonUp);
				}
					
				GameObject.Destroy(CardsSlider.dragCard);
				CardsSlider.isDragMode = false;
			}
			else if (!CardsSlider.isDragMode)
			{
				isNeedContinue = false;
				isMoveStarted = false;
				CardsSlider.lastClickedSlot = int.Parse(clickedObject.name.Substring(clickedObject.name.Length - 1));
				
				int offset = globalOffset + 1 - CardsSlider.lastClickedSlot;	
				if (offset < 0)
				{
					SkillsMenu.RecreateMainCard(cardsInSlider[Mathf.Abs(offset % countCards)]);
				}
				else
				{
					SkillsMenu.RecreateMainCard(cardsInSlider[Mathf.Abs(Mathf.Abs(countCards - offset % countCards) % countCards)]);
				}					
			}
			
			// Reset for every release path so the next press starts fresh.
			this.isMoveStarted = false;
			this.isMovingFinger = false;
		}
	}
	
	void  Start() 
	{
		
	}
	
	/// <summary>
	/// Хендлер собитий ввода 
	/// </summary>
	void  Update() 
	{
		// Unlock animation phases of scaleTime each: the lock shrinks from 1 to 0, then the cost
		// marker's gold icon and label grow from 0 to 1, then the buy button grows; scrolling
		// input is ignored meanwhile.
		if (isNeedStartAnimateLock) 
		{
			// анимируем разлочивание карты	
			if (lockAnimationTimer < scaleTime) 
			{
				// уменьшаем иконку замка
				lockAnimationTimer += Time.deltaTime;
				if (lockAnimationTimer > scaleTime) 
				{
					lockAnimationTimer = scaleTime;
				}
				if (lockObjects[currentAnimatedLock] != null)
				{
					lockObjects[currentAnimatedLock].transform.localScale = new Vector3(
						1f - lockAnimationTimer/ scaleTime, 
						1f - lockAnimationTimer/ scaleTime, 
						1f - lockAnimationTimer/ scaleTime);
				}
			} 
			else if (lockAnimationTimer >= scaleTime && lockAnimationTimer < scaleTime * 2) 
			{
				lockAnimationTimer += Time.deltaTime;
				if (lockAnimationTimer > scaleTime * 2) 
				{
					lockAnimationTimer = scaleTime * 2;
				}
				// показываем объект цены и иконку золотой за карту
				if (costObjects[currentAnimatedLock] != null)
				{
					costObjects[currentAnimatedLock].transform.localScale = Vector3.one;
					// The array starts with the cost object itself, so entries 1 and 2 are its
					// first two descendants, the gold icon and label added in UpdateCardsColor.
					Transform[] childs = costObjects[currentAnimatedLock].GetComponentsInChildren<Transform>();
					childs[1].transform.localScale = new Vector3(
						(lockAnimationTimer - scaleTime)/ scaleTime, 
						(lockAnimationTimer - scaleTime)/ scaleTime, 
						(lockAnimationTimer - scaleTime)/ scaleTime);
					childs[2].transform.localScale = new Vector3(
						(lockAnimationTimer - scaleTime)/ scaleTime, 
						(lockAnimationTimer - scaleTime)/ scaleTime, 
						(lockAnimationTimer - scaleTime)/ scaleTime);
				}
			} 
			else if (lockAnimationTimer * 2 >= scaleTime && lockAnimationTimer < scaleTime * 3) 
			{
				lockAnimationTimer += Time.deltaTime;
				if (lockAnimationTimer > scaleTime * 3) 
				{
					lockAnimationTimer = scaleTime * 3;
				}
				// показываем объект цены и иконку золотой за карту
				SkillsMenu.buySkillButton.transform.localScale = new Vector3(
					(lockAnimationTimer - scaleTime * 2)/ scaleTime, 
					(lockAnimationTimer - scaleTime * 2)/ scaleTime, 
					(lockAnimationTimer - scaleTime * 2)/ scaleTime);
			} 
			else 
			{
				// After the third phase the lock icon is removed and the timer reset, so the next
				// queued card can start.
				if (lockObjects[currentAnimatedLock] != null)
				{
					GameObject.Destroy(lockObjects[currentAnimatedLock]);
				}
				isNeedStartAnimateLock = false;
				lockAnimationTimer = 0f;
			}
		}
		else 
		{
			// Queued unlocks play only while the carousel is idle and only for a card in one of
			// the three visible positions.
			if(!this.isMoveStarted && !this.isNeedContinue && !this.isNeedStartAnimateLock)
			{
				for (int i = 0; i < this.needAnimatedLocks.Count; i++)
				{
					// Wraps safely for negative globalOffset: with 7 cards and globalOffset 0 this
					// yields 6, 0, 1 (left, centre, right).
					visibleCards[0] = ((0 - (globalOffset + 1)) % countCards + countCards) % countCards;
					visibleCards[1] = ((0 - (globalOffset)) % countCards + countCards) % countCards;
					visibleCards[2] = ((0 - (globalOffset - 1)) % countCards + countCards) % countCards;
						
					for (int j = 0; j < visibleCards.Length; j++)
					{
						if(cardsInSlider[visibleCards[j]] == needAnimatedLocks[i])
						{
							// Starts at most one animation per frame and returns, skipping the
							// scroll and drag code for that frame.
							needAnimatedLocks.RemoveAt(i);
							currentAnimatedLock = cardsInSlider[visibleCards[j]];
							isNeedStartAnimateLock = true;
							//Открываем карту
							SkillsMenu.RecreateMainCard(currentAnimatedLock);
							
							SkillsMenu.buySkillButton.transform.localScale = Vector3.zero;
							return;
						}
					}
				}
			}
			
			// Scrolling is disabled during a card drag and until the cards guide is complete.
			if (!CardsSlider.isDragMode && MainInterface.playerPreferences.isCardsGuideComplete)
			{
				if ((this.isMoveStarted && MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].isMouseLateMoved) || this.isLastExist || this.isNeedContinue)
				{
					this.isMovingFinger = true;
					
					if (this.isMoveStarted) // тянем карусель при едином клике
					{
						// Pointer start and current points in world space; shifting the start by
						// lastValue continues from a carousel frozen by a tap.
						startPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].startMousePositionX, MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].startMousePositionY, SpriteCreator.orthoCamera.nearClipPlane));
						startPosition.x -= this.lastValue;	
						endPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint (new Vector3(MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].curentMousePositionX, MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].curentMousePositionY, SpriteCreator.orthoCamera.nearClipPlane));
					}				
					
					// опорная и рабочая позиция не совпадают - интерполируем ее
					if (startPosition.x - endPosition.x > currentSliderOffset.x + 0.01f || startPosition.x - endPosition.x < currentSliderOffset.x - 0.01f)
					{
						// Exponential approach to the target, the same value written to
						// currentSliderOffset and lastOffset.
						this.currentSliderOffset.x = this.lastOffset.x * value1 + (startPosition.x - endPosition.x) * value2;
						this.currentSliderOffset.y = this.lastOffset.y * value1 + (startPosition.y - endPosition.y) * value2;
						this.lastOffset.x = this.lastOffset.x * value1 + (startPosition.x - endPosition.x) * value2;
						this.lastOffset.y = this.lastOffset.y * value1 + (startPosition.y - endPosition.y) * value2;
					
						this.RepaintShields();
					}
					else if (this.isNeedContinue) // нужно продолжить анимацию? (сменить опорную и рабочую позиции) - для кнопок
					{
						this.isNeedContinue = false;
			
						this.allSliderOffset += this.currentSliderOffset; 
						this.currentSliderOffset = Vector2.zero;
						this.lastOffset = Vector2.zero;
						this.lastValue = 0f;
						
						this.allSliderOffset.x = Mathf.Round(this.allSliderOffset.x * 10f)/ 10f;
						
						this.RepaintShields();
						this.isLastExist = false;
						
						this.endPosition.x = 0f;
					}
				}
			}
			
			// The dragged copy follows the pointer at z = -20.
			if (CardsSlider.isDragMode && CardsSlider.dragCard != null)
			{
				dragCardPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].curentMousePositionX, MouseInput.clickInfo[(int)MouseInput.ClickState.firstClick].curentMousePositionY, 0));
				dragCardPosition.z = -20f;
				CardsSlider.dragCard.transform.position = dragCardPosition;
			}
		}
	}
	
	/// <summary>
	/// Repaints the shields.
	/// </summary>
	public void RepaintShields()
	{
		// Whole cards scrolled, rounded: with d = 2.4 and a total offset of -4.8, globalOffset is
		// 2.
		globalOffset = Mathf.RoundToInt((-this.currentSliderOffset.x - this.allSliderOffset.x) / CardsSlider.elementDistance);
		if (lastGlobalOffset != globalOffset)
		{
			// Wraps to the centred list position: globalOffset 2 with 7 cards gives (7-2)%7 = 5,
			// and -1 gives |-1 % 7| = 1; that card is sent to SkillsMenu as the main card.
			if (globalOffset < 0)
			{
				lastGlobalOffset = globalOffset % countCards;
			}
			else
			{						
				lastGlobalOffset = Mathf.Abs(countCards - globalOffset % countCards) % countCards;					
			}
			SkillsMenu.RecreateMainCard(cardsInSlider[Mathf.Abs(lastGlobalOffset)]);
			
			lastClickedSlot = 1;
		}
		
		currentOffset = (int)((countCards + globalOffset % countCards) % countCards);
		
		// Half the card count rounded up: 7 gives 4, 5 gives 3.
		ceilElementsCount = Mathf.CeilToInt(CardsSlider.currentScript.elementsCount / 2.0f);
		
		for (int j = 0; j < countCards; j++)
		{
			// Ring position k = (j + currentOffset) % n. Positions below ceil(n/2) sit at k*d to
			// the right of centre and the rest at (k - n)*d to the left, so 7 cards lie at 0, d,
			// 2d, 3d, -3d, -2d, -d. Both are shifted by the leftover fraction of a card, -(current
			// + all) - globalOffset*d, which lies within half a spacing.
			if ((j + currentOffset) % this.elementsCount + 1 <= this.ceilElementsCount)
			{
				tempLoacalPos.x = 0f + ((j + currentOffset) % this.elementsCount) * elementDistance - currentSliderOffset.x - allSliderOffset.x - globalOffset * elementDistance;
				tempLoacalPos.y = 0f;
				tempLoacalPos.z = -0.1f;
				cardsObjectsTransforms[cardsInSlider[j]].localPosition = tempLoacalPos;
					
			}			
			else if ((j + currentOffset) % this.elementsCount + 1 > this.ceilElementsCount)
			{
				tempLoacalPos.x = 0f - (elementsCount/2.0f - 1) * elementDistance + ((j + currentOffset) % this.elementsCount - (this.elementsCount / 2f + 1)) * elementDistance - currentSliderOffset.x - allSliderOffset.x - globalOffset * elementDistance;
				tempLoacalPos.y = 0f;
				tempLoacalPos.z = -0.1f;
				cardsObjectsTransforms[cardsInSlider[j]].localPosition = tempLoacalPos;
			}		
			
			tempLoacalPos = cardsObjectsTransforms[cardsInSlider[j]].localPosition;
			
			float modInt = 1f;
			float scaleParameter = CardsSlider.elementDistance * 1f;
			
			// Cards beyond the three visible slots shrink linearly to zero over half a spacing: at
			// x = 1.25d the scale is 0.5, and at 1.5d or beyond it is 0.
			if(tempLoacalPos.x < -CardsSlider.elementDistance || tempLoacalPos.x > CardsSlider.elementDistance)
			{
				if(tempLoacalPos.x > 0)
				{
					modInt = -1f;
				}
				
				alphaValue = Mathf.Max(1f - (Mathf.Abs(tempLoacalPos.x + CardsSlider.elementDistance * modInt)/(scaleParameter / 2f)), 0f);
				
				this.cardsObjectsTransforms[cardsInSlider[j]].localScale = new Vector3(alphaValue, alphaValue, 1f);
				this.tempColor.a = alphaValue;
			}
			else
			{
				this.cardsObjectsTransforms[cardsInSlider[j]].localScale = Vector3.one;					
			}
		}				
	}
	//##################################################################################################
	//############################         НАТРОЙКА СЛАЙДА ПОСЛЕ СМЕНЫ ЯЗЫКА         ###########################
	//##################################################################################################
	void  OnEnable() 
	{
		// Does nothing before a slider has been created.
		if(currentScript == null)
		{
			return;
		}
		
		// Refreshing colours may queue newly reachable cards in needAnimatedLocks.
		CardsSlider.UpdateCardsColor();
		
		// For a queued card, lastSelectedItem becomes its atlas index minus the number of cards
		// removed from the carousel; if several cards are queued, the last match wins.
		for (int i = 0; i < this.needAnimatedLocks.Count; i++)
		{
			for (int j = 0; j < cardsInSlider.Count; j++)
			{
				if (cardsInSlider[j] == needAnimatedLocks[i])
				{
					lastSelectedItem = cardsInSlider[j] - (CARDS_IN_ATLAS - cardsInSlider.Count);
				}
			}
		}
		// Sets globalOffset to -lastSelectedItem when no move is in progress, so RepaintShields
		// centres cardsInSlider[lastSelectedItem % countCards]; the default 1 centres
		// cardsInSlider[1].
		this.allSliderOffset.x = CardsSlider.elementDistance * lastSelectedItem;
		lastSelectedItem = 1;
		this.RepaintShields();
	}

}
