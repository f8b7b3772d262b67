/*
 * Builds and caches a menu shown while waiting for an opponent, with a close button, a titled
 * yellow panel and five dots whose transparency cycles to animate the wait. Showing the menu hides
 * the gold and heart buttons and starts the animation; hiding stops it and withdraws battle
 * readiness. Dots and animation state are static, so every instance's Update drives the same
 * objects.
 */
using UnityEngine;

public class WaitOpponentMenu : MonoBehaviour
{
	public static GameObject[]	waitingPoints;
	public static float			pointTimer;
	public static bool			isNeedAnimateWaiting = false;
	/// <summary>
	/// Alpha per step; Update indexes this table from the end by each dot's distance from the
	/// moving offset.
	/// </summary>
	public static float[]		pointTransparent = new float[] { 0.2f, 0.2f, 0.5f, 0.7f, 1.0f };
	public static int			transparentOffset = 0;
	public static Color			pointColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	public static GameObject CreateWaitOpponentMenu(string menuName)
	{
		// The menu is built only once; later calls return the registered object.
		GameObject attachedInterface = MenuProcessor.GetInterface(menuName);
		
		// Если меню с данным именем не зарегистрировалось - значит нужно сделать новый
		if(attachedInterface == null) {			
			attachedInterface = new GameObject(menuName);		
			
			// Объект, назначением которого является закрыть окно подключения к серверу системы аккордов
			GameObject createdBackButton = MainMenu.CreateSmallButton("CancelWait", "close.png", BackFromWaitMenu, true);
			// The button's position is recomputed on each resize to stay near the right screen
			// edge.
			OnResize.AddTrackedObject(createdBackButton.transform, delegate(Transform objectTransform) { 
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1.0f) - SpriteCreator.getTrueRealSizeX(0.045f), 4.1f, -0.1f);
			});
			createdBackButton.transform.parent = attachedInterface.transform;
			
			// Задний слой для кнопок и спрайтов
			GameObject yellowPlatform = MainMenu.CreateYellowBackground("Background", 3.2f, Localizations.GetString(Localizations.StringsEnum.WaitRival), 0.2f, 0.75f, true);
			yellowPlatform.transform.parent = attachedInterface.transform;
			OnResize.AddTrackedObject(yellowPlatform.transform, delegate(Transform objectTransform) { 
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1.0f) - SpriteCreator.getRealSizeX(0.65f)/2.0f, 0.9f, 0);
			});
			
			waitingPoints = new GameObject[5];
			Material waitMaterial = Resources.Load("Interface/Materials/PointWaiting") as Material;
			Vector2 pointSize = SpriteCreator.GetSpriteSizeByMaterial(waitMaterial);
			for(int i = 0; i < 5; i++) {
				waitingPoints[i] = SpriteCreator.createTexturedSprite("Point", pointSize, waitMaterial, false, new Vector2(0.5f, 0.5f), false, false);
				waitingPoints[i].transform.parent = yellowPlatform.transform;
				// Dots sit 0.5 apart, from -1.0 to 1.0 relative to the panel.
				waitingPoints[i].transform.localPosition = new Vector3(-1.0f + i * 0.5f, -1.2f, 0.0f);
				waitingPoints[i].renderer.material.color = new Color(1.0f, 1.0f, 1.0f, pointTransparent[i]);
			}
			
			// Кэширование объекта меню
			MenuProcessor.RegisterInterface(attachedInterface, OnMenuShowing, OnWaitOpponentMenuHide, delegate() { BackFromWaitMenu(null, MouseInput.MouseState.ButtonUp); } );			
			// Kept inactive until the menu processor attaches it.
			attachedInterface.SetActive(false);
		}
		
		return attachedInterface;
	}
	
	public static void OnMenuShowing() {
		ZeroLevelMenu.SetVisibleGoldButton(false);
		ZeroLevelMenu.SetVisibleHeartButton(false);
		isNeedAnimateWaiting = true;
	}
	
	public static void OnWaitOpponentMenuHide() {
		isNeedAnimateWaiting = false;
		// Readiness is reported through the chord system if it is running, otherwise to the server
		// only when connected.
		Battle.isReadyToFight = false;
		if(ChordComponent.isSystemStarted)
			ChordComponent.ReadyToGame(Battle.isReadyToFight);
		else if(MainInterface.isConnectedToServer)
			ServerOperations.SendToServerReadyToBattleStatus(Battle.isReadyToFight, null);
	}
	
	public static void BackFromWaitMenu(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		// Only the button release navigates; the target menu depends on whether the chord system
		// is running.
		if(currentMouseState == MouseInput.MouseState.ButtonUp) {
			if(!ChordComponent.isSystemStarted)
				MenuProcessor.AttachInterface(2, "GameChoiseMenu", false);
			else
				MenuProcessor.AttachInterface(2, "MainMenu", false);
		}
	}
	
	void Update() {
		if(isNeedAnimateWaiting == true) {
			// Animation reads waitingPoints, so the menu must have been created before the showing
			// callback sets the flag.
			if(pointTimer > 0.0f) {
				pointTimer -= Time.deltaTime;
			}
			else {
				pointTimer = 0.1f;
				transparentOffset++;
				for(int i = 0; i < 5; i++) {
					// Example: offset 1 gives dot 0 index 4-1=3 (0.7) and dot 1 index 4 (1.0);
					// offset keeps growing, and the absolute value plus modulo keeps the index
					// within 0..4.
					pointColor.a = pointTransparent[4 - (Mathf.Abs(i - transparentOffset) % 5)];
					waitingPoints[i].renderer.material.color = pointColor;
				}
			}
		}
	}
}
