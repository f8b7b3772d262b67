/*
 * Builds a framed message panel that holds a round label and a scrolling stack of text
 * annotations, and drives all of their animation through Timer callbacks.
 * CreateAnnotationComponent builds the object tree, and ShowAnnotationComponent scales the panel
 * in. ShowAnnotation then shows one message at a time. While a message or the panel itself is
 * animating, requests wait in annotationQueue. Each finished animation pulls the next entry after
 * a delay, so the queue drains one item at a time. ClearAnnotations resets the stack, the counter,
 * the queue and the scroll position together.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnnotationComponent : MonoBehaviour
{
	/// <summary>
	/// Values are cast to int and passed with the player index to
	/// AnnotationsLocalization.GetString, so their order decides which text is looked up.
	/// </summary>
	public enum AnnotationType
	{
		SuccessHitToHead,
		SuccessHitToBody,
		SuccessHitToStomach,
		SuccessHitToLegs,
		SuccessBlockHead,
		SuccessBlockBody,
		SuccessBlockStomach,
		SuccessBlockLegs,
		SuccessComboHit3,
		SuccessComboHit4,
		SuccessComboHit5,
		Win,
		WinOnLastHit,
		SwordDurabilityState1,
		SwordDurabilityState2,
		ShieldDurabilityState1,
		ShieldDurabilityState2,
		NewRound,
		ApplySkill
	}
	/// <summary>
	/// Stores the arguments of a deferred ShowAnnotation call. additionalInfo is only read for
	/// ApplySkill, as a skill id.
	/// </summary>
	public struct AnnotationQueue
	{
		public int playerIndex;
		public AnnotationType annotationType;
		public int additionalInfo;
	}

	/// <summary>
	/// Each annotation sits annotationHeight lower than the previous one inside annotationsObject.
	/// The container is then raised by the same step, so the newest line ends at this base offset.
	/// </summary>
	public static float annotationBaseOffset = -0.5f;
	public static float areaHeight = 0.3f;
	public static float annotationHeight = 0.4f;
	public static float delayBetweenAnnotations = 0.4f;
	public GameObject mainObject;
	public GameObject annotationsObject;
	public List<TextMesh> showedAnnotations = new List<TextMesh>();
	/// <summary>
	/// Counts every annotation shown since the last clear, while showedAnnotations keeps at most
	/// four meshes. This counter drives both the slot position and the scroll target.
	/// </summary>
	public int showedAnnotationsCount;
	public TextMesh currentRoundMesh;
	/// <summary>
	/// This flag and isComponentAnimated make ShowAnnotation queue instead of display.
	/// isRoundAnimated marks a visible round label, which the next text message hides.
	/// </summary>
	public bool isAnimationInProgress;
	public bool isComponentAnimated;
	public bool isRoundAnimated;
	public List<AnnotationQueue> annotationQueue = new List<AnnotationQueue>();
	
	/// <summary>
	/// Layers the children by z: background at 0, annotations at -1 and the round label at -2.
	/// </summary>
	public static AnnotationComponent CreateAnnotationComponent()
	{
		// создаём объект компонента и добавляем компонент
		GameObject gameObject = new GameObject("AnnotationComponent");
		AnnotationComponent component = gameObject.AddComponent<AnnotationComponent>();
		component.mainObject = gameObject;
		component.CreateBackground();

		// создаём объект для метки раунда и ставим относительно основного объекта
		component.currentRoundMesh = SpriteCreator.createTextLabel("CurrentRoundLabel", "1", 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow).GetComponent<TextMesh>();
		ZeroLevelMenu.SetParentAndPosition(component.mainObject, component.currentRoundMesh.gameObject, new Vector3(0f, 0f, -2f));

		// создаём объект для сообщений и ставим относительно основного объекта
		component.annotationsObject = new GameObject("AnnotationsObject");
		// Starts at the base offset; ShowAnnotation moves it up, and ClearAnnotations puts it
		// back.
		ZeroLevelMenu.SetParentAndPosition(gameObject, component.annotationsObject, new Vector3(0f, annotationBaseOffset, -1f));

		return component;
	}

	/// <summary>
	/// Pops the panel in two steps: SmoothStep from 0 to 1.1 over 0.25 seconds, then Lerp back to 1
	/// over another 0.25 seconds. delayBeforeStart is passed negated as Timer.Add's first argument.
	/// isComponentAnimated stays true across both steps, so messages requested meanwhile are
	/// queued.
	/// </summary>
	public void ShowAnnotationComponent(float delayBeforeStart)
	{
		if (mainObject != null)
			mainObject.transform.localScale = Vector3.zero;
		// The round label is hidden here without clearing isRoundAnimated.
		currentRoundMesh.gameObject.transform.localScale = Vector3.zero;
		isComponentAnimated = true;
		Timer.Add(-delayBeforeStart, 0.25f, (animationTime) =>
		{
			if (mainObject != null)
			{
				float scale = Mathf.SmoothStep(0f, 1.1f, animationTime);
				mainObject.transform.localScale = new Vector3(scale, scale, scale);
			}
		}, () =>
		{
			Timer.Add(0.25f, (animationTime) =>
					{
						if (mainObject != null)
						{
							float scale = Mathf.Lerp(1.1f, 1f, animationTime);
							mainObject.transform.localScale = new Vector3(scale, scale, scale);
						}
			}, () =>
			{
				isComponentAnimated = false;
				// Only the first queued entry is started here; the rest follow through
				// ShowAnnotation's own completion chain.
				if (annotationQueue.Count > 0)
				{
					Timer.Add(0.2f, () =>
					{
						AnnotationQueue queuedAnnotation = annotationQueue[0];
						annotationQueue.RemoveAt(0);
						ShowAnnotation(queuedAnnotation.playerIndex, queuedAnnotation.annotationType, queuedAnnotation.additionalInfo);
					});
				}
			});
		});
	}

	/// <summary>
	/// Grows the panel to 1.1 and then shrinks it to 0, 0.2 seconds each. No flags change, so later
	/// calls still animate messages inside the shrunken panel.
	/// </summary>
	public void HideAnnotationComponent()
	{
		Timer.Add(0.2f, (animationTime) =>
		{
			if (mainObject != null)
			{
				float scale = Mathf.Lerp(1f, 1.1f, animationTime);
				mainObject.transform.localScale = new Vector3(scale, scale, scale);
			}
		}, () =>
		{
			Timer.Add(0.2f, (animationTime) =>
			{
				if (mainObject != null)
				{
					float scale = Mathf.Lerp(1.1f, 0f, animationTime);
					mainObject.transform.localScale = new Vector3(scale, scale, scale);
				}
			});
		});
	}

	public void ShowRoundLabel()
	{
		currentRoundMesh.gameObject.transform.localScale = Vector3.zero;
		// With roundCount 0 the label reads the localized word followed by "1".
		currentRoundMesh.text = Localizations.GetString((LocalizationEnum)939) + " " + (Battle.currentBattle.roundCount + 1).ToString();
		isRoundAnimated = true;
		Timer.Add(0.25f, (animationTime) =>
            {
                float scale = Mathf.SmoothStep(0f, 1f, animationTime);
				currentRoundMesh.gameObject.transform.localScale = new Vector3(scale, scale, scale);
        });
	}

	public void HideRoundLabel()
	{
		// Cleared before the fade starts, so later messages do not try to hide the label again.
		isRoundAnimated = false;
		Timer.Add(0.25f, (animationTime) =>
		{
			float scale = Mathf.SmoothStep(1f, 0f, animationTime);
			currentRoundMesh.gameObject.transform.localScale = new Vector3(scale, scale, scale);
		});
	}

	public void ClearAnnotations()
	{
		// Accessing Renderer.material gives each mesh its own material instance, so that instance
		// is destroyed along with the object.
		for (int i = 0; i < showedAnnotations.Count; i++)
		{
			Destroy(showedAnnotations[i].GetComponent<Renderer>().material);
			DestroyImmediate(showedAnnotations[i].gameObject);
		}
		showedAnnotationsCount = 0;
		annotationQueue.Clear();
		showedAnnotations.Clear();
		annotationsObject.transform.localPosition = new Vector3(0f, annotationBaseOffset, -1f);
	}

	/// <summary>
	/// Messages appear one at a time. A call made while anything is animating is appended to the
	/// queue and replayed later in arrival order.
	/// </summary>
	public void ShowAnnotation(int playerIndex, AnnotationType annotationType, int additionalInfo = -1)
	{
		// если не завершено предыдущее сообщение, то сохраняем сообщение в очередь
		if (isAnimationInProgress || isComponentAnimated)
		{
			AnnotationQueue queuedAnnotation = new AnnotationQueue();
			queuedAnnotation.playerIndex = playerIndex;
			queuedAnnotation.annotationType = annotationType;
			queuedAnnotation.additionalInfo = additionalInfo;
			annotationQueue.Add(queuedAnnotation);
			return;
		}
		if (isRoundAnimated)
			HideRoundLabel();
		// Both the player index and the message type choose the text.
		string labelText = AnnotationsLocalization.GetString(playerIndex, (int)annotationType);
		if (annotationType == AnnotationType.ApplySkill)
			labelText += " " + BaseSkill.GetSkillName(additionalInfo);
		else if (annotationType == AnnotationType.NewRound)
		{
			// NewRound shows only the round label and creates no text mesh. isAnimationInProgress
			// is not set, so the next queued entry is started directly after
			// delayBetweenAnnotations.
			ShowRoundLabel();
			if (annotationQueue.Count > 0)
			{
				Timer.Add(delayBetweenAnnotations, () =>
				{
					AnnotationQueue queuedAnnotation = annotationQueue[0];
					annotationQueue.RemoveAt(0);
					ShowAnnotation(queuedAnnotation.playerIndex, queuedAnnotation.annotationType, queuedAnnotation.additionalInfo);
				});
			}
			return;
		}
		isAnimationInProgress = true;
		TextMesh newAnnotation = CreateAnnotationMesh(labelText);
		newAnnotation.GetComponent<Renderer>().material.color = Color.yellow;
		// The slot is counter times -annotationHeight; for example, the third message (counter 2)
		// sits at -0.8 inside the container.
		ZeroLevelMenu.SetParentAndPosition(annotationsObject, newAnnotation.gameObject, new Vector3(0f, showedAnnotationsCount * -annotationHeight, 0));
		newAnnotation.transform.localScale = Vector3.zero;
		showedAnnotations.Add(newAnnotation);

		// при превышении количества сообщений удаляем первое из них
		if (showedAnnotations.Count > 4)
		{
			// This keeps at most four meshes. The oldest is removed before the animation, while
			// the counter keeps growing, so slots keep moving down.
			Destroy(showedAnnotations[0].GetComponent<Renderer>().material);
			DestroyImmediate(showedAnnotations[0].gameObject);
			showedAnnotations.RemoveAt(0);
		}

		// сдвиг всех сообщений, более ранних чем добавляемое
		Timer.Add(0.35f, (animationTime) =>
			{
				// The counter is read inside the callback, after the increment at the end of this
				// method. With n = 2 the container moves from -0.5 to -0.1, so the new mesh at
				// -0.4 ends at -0.5, the base offset. The three earlier lines shrink and fade by
				// age; the fourth-newest drops to alpha 0 and is removed on the next add.
				if (showedAnnotations.Count > 1)
				{
					float offset = Mathf.Lerp(annotationBaseOffset + (showedAnnotationsCount - 2) * annotationHeight, annotationBaseOffset + (showedAnnotationsCount - 1) * annotationHeight, animationTime);
					annotationsObject.transform.localPosition = new Vector3(0f, offset, -1f);
					int lastIndex = showedAnnotations.Count - 1;
					float scale = Mathf.Lerp(1f, 0.9f, animationTime);
					showedAnnotations[lastIndex - 1].transform.localScale = new Vector3(scale, scale, scale);
					Color color = Color.yellow;
					color.a = Mathf.Lerp(1f, 0.7f, animationTime);
					showedAnnotations[lastIndex - 1].GetComponent<Renderer>().material.color = color;

					if (showedAnnotations.Count > 2)
					{
						scale = Mathf.Lerp(0.9f, 0.8f, animationTime);
						showedAnnotations[lastIndex - 2].transform.localScale = new Vector3(scale, scale, scale);
						color.a = Mathf.Lerp(0.7f, 0.6f, animationTime);
						showedAnnotations[lastIndex - 2].GetComponent<Renderer>().material.color = color;
					}
					if (showedAnnotations.Count > 3)
					{
						scale = Mathf.Lerp(0.8f, 0.4f, animationTime);
						showedAnnotations[lastIndex - 3].transform.localScale = new Vector3(scale, scale, scale);
						color.a = Mathf.Lerp(0.6f, 0f, animationTime);
						showedAnnotations[lastIndex - 3].GetComponent<Renderer>().material.color = color;
					}
				}

				// проявляем добавляемое сообщение
				if (animationTime >= 0.3f)
				{
					float newScale = Mathf.SmoothStep(0f, 1f, (animationTime - 0.3f) / 0.7f);
					newAnnotation.transform.localScale = new Vector3(newScale, newScale, newScale);
				}
				else
					newAnnotation.transform.localScale = Vector3.zero;

			}, () =>
			{
				// отображение следующего сообщения из очереди по завершению текущего
				isAnimationInProgress = false;
				if (annotationQueue.Count > 0)
				{
					Timer.Add(delayBetweenAnnotations, () =>
					{
						AnnotationQueue queuedAnnotation = annotationQueue[0];
						annotationQueue.RemoveAt(0);
						ShowAnnotation(queuedAnnotation.playerIndex, queuedAnnotation.annotationType, queuedAnnotation.additionalInfo);
					});
				}
			});

		showedAnnotationsCount++;
	}

	public TextMesh CreateAnnotationMesh(string text)
	{
		// A lower-center anchor places each line's baseline on its slot position.
		return SpriteCreator.createTextLabel("AnnotationLabel", text, 0.1f, TextAnchor.LowerCenter, TextAlignment.Center, Color.yellow, SpriteCreator.ArialFont).GetComponent<TextMesh>();
	}

	public void CreateBackground()
	{
		// The frame is seven horizontal tiles wide. The corners sit at plus or minus half that
		// width and half of areaHeight, and the edge tiles step rightwards from the left edge by
		// one sprite width.
		const int size = 7;
		Vector2 spriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface3", "b_txt_msg_hor_tile.png");
		float realBackgroundWidth = spriteSize.x * size;
		GameObject backgroundObject = new GameObject("BackgroundObject");
		ZeroLevelMenu.SetParentAndPosition(mainObject, backgroundObject, Vector3.zero);

		// corners
		GameObject cornerLeftT = SpriteCreator.CreateSpriteFromAtlas("LeftTopCorner", "Atlases/Interface3", "b_txt_msg_corner.png", new Vector2(1, 0));
		ZeroLevelMenu.SetParentAndPosition(backgroundObject, cornerLeftT, new Vector3(-realBackgroundWidth / 2, areaHeight / 2, 0f));

		GameObject cornerRightT = SpriteCreator.CreateSpriteFromAtlas("RightTopCorner", "Atlases/Interface3", "b_txt_msg_corner.png", new Vector2(0, 0), 1f, false, true);
		ZeroLevelMenu.SetParentAndPosition(backgroundObject, cornerRightT, new Vector3(realBackgroundWidth / 2, areaHeight / 2, 0f));

		GameObject cornerRightB = SpriteCreator.CreateSpriteFromAtlas("RightBotCorner", "Atlases/Interface3", "b_txt_msg_corner.png", new Vector2(0, 1), 1f, true, true);
		ZeroLevelMenu.SetParentAndPosition(backgroundObject, cornerRightB, new Vector3(realBackgroundWidth / 2, -areaHeight / 2, 0f));

		GameObject cornerLeftB = SpriteCreator.CreateSpriteFromAtlas("LeftBotCorner", "Atlases/Interface3", "b_txt_msg_corner.png", new Vector2(1, 1), 1f, true);
		ZeroLevelMenu.SetParentAndPosition(backgroundObject, cornerLeftB, new Vector3(-realBackgroundWidth / 2, -areaHeight / 2, 0f));


		// tiles
		for (int i = 0; i < size; i++)
		{
			GameObject tileT = SpriteCreator.CreateSpriteFromAtlas("TopTileObject" + i, "Atlases/Interface3", "b_txt_msg_hor_tile.png");
			ZeroLevelMenu.SetParentAndPosition(backgroundObject, tileT, new Vector3(-realBackgroundWidth / 2 + i * spriteSize.x, areaHeight / 2, 0f));

			GameObject tileB = SpriteCreator.CreateSpriteFromAtlas("BotTileObject" + i, "Atlases/Interface3", "b_txt_msg_hor_tile.png", new Vector2(0, 1), 1f, true);
			ZeroLevelMenu.SetParentAndPosition(backgroundObject, tileB, new Vector3(-realBackgroundWidth / 2 + i * spriteSize.x, -areaHeight / 2, 0f));
		}

		// The side pieces receive areaHeight as an argument, and the center fill receives the full
		// width and areaHeight, so both match the frame's inner size.
		GameObject leftTile = SpriteCreator.CreateSpriteFromAtlas("LeftTileObject", "Atlases/Interface3", "b_txt_msg_vert_tile.png", new Vector2(1, 0.5f), 1f, false, false, -1f, areaHeight);
		ZeroLevelMenu.SetParentAndPosition(backgroundObject, leftTile, new Vector3(-realBackgroundWidth / 2, 0f, 0f));

		// The leftTile variable is reused here for the right side piece.
		leftTile = SpriteCreator.CreateSpriteFromAtlas("RightTileObject", "Atlases/Interface3", "b_txt_msg_vert_tile.png", new Vector2(0, 0.5f), 1f, false, true, -1f, areaHeight);
		ZeroLevelMenu.SetParentAndPosition(backgroundObject, leftTile, new Vector3(realBackgroundWidth / 2, 0f, 0f));


		// center
		GameObject centerObject = SpriteCreator.CreateSpriteFromAtlas("CenterObject", "Atlases/Interface3", "b_txt_msg_fill.png", new Vector2(0.5f, 0.5f), 1f, false, false, realBackgroundWidth, areaHeight);
		ZeroLevelMenu.SetParentAndPosition(backgroundObject, centerObject, new Vector3(0f, 0f, 0f));
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
