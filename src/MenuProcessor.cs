using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the interfaces built in code. Each interface registers its object with its callbacks
/// under the object's name; attached interfaces form levels (0 at the bottom), and attaching at a
/// level replaces what was there. An interface not yet built is built by its creator on attach.
/// </summary>
public class MenuProcessor
{
	public delegate void CallBackDelegate();

	public enum PossibleInterface { Down, Middle, Up }

	public class InterfaceInfo
	{
		public string name;
		public GameObject menuObject;
		public CallBackDelegate onShowing;
		public CallBackDelegate onHiding;
		public CallBackDelegate onBackPressed;
		public CallBackDelegate openMenu;
	}

	public static List<InterfaceInfo> attachedInterfaces = new List<InterfaceInfo>();

	static Dictionary<string, InterfaceInfo> registeredInterfaces = new Dictionary<string, InterfaceInfo>();

	static Dictionary<string, Func<string, GameObject>> interfaceCreators = new Dictionary<string, Func<string, GameObject>>()
	{
		{ "ZeroLevelMenu", ZeroLevelMenu.CreateZeroLevelMenu },
		{ "PlayerModel", PlayerModelMenu.CreatePlayerModelLevelMenu },
		{ "MainMenu", MainMenu.CreateMainMenu },
		{ "LoginMenu", LoginMenu.CreateLoginMenu },
		{ "MapMenu", MapMenu.CreateMapMenu },
		{ "MarketMenu", MarketMenu.CreateMarketMenu },
		{ "HealthRepairMenu", MarketMenu.CreateHealthRepairMenu },
		{ "BattleMenu", BattleMenu.CreateBattleMenu },
		{ "LeaveMenu", BattleMenu.CreateLeaveMenu },
		{ "PlayerInfoMenu", PlayerInfoMenu.Create },
		{ "SettingsMenu", SettingsMenu.CreateSettingsMenu },
		{ "WaitServerOperation", SettingsMenu.CreateWaitServerOperationMenu },
		{ "TournamentMenu", TournamentMenu.CreateTournamentMenu },
		{ "WaitOpponentMenu", WaitOpponentMenu.CreateWaitOpponentMenu },
		{ "GameChoiseMenu", GameChoiseMenu.CreateGameChoiseMenu },
		{ "FriendsMenu", FriendInviteMenu.CreateFriendInviteMenu },
		{ "ExitMenu", delegate(string menuName) { ExitMenu.CreateMenu(); return ExitMenu.menuObject; } }
	};

	public static void RegisterInterface(GameObject menuObject, CallBackDelegate onShowing, CallBackDelegate onHiding, CallBackDelegate onBackPressed, CallBackDelegate openMenu = null)
	{
		InterfaceInfo info = new InterfaceInfo();
		info.name = menuObject.name;
		info.menuObject = menuObject;
		info.onShowing = onShowing;
		info.onHiding = onHiding;
		info.onBackPressed = onBackPressed;
		info.openMenu = openMenu;
		registeredInterfaces[info.name] = info;
	}

	public static void UnregisterInterface(string interfaceName)
	{
		registeredInterfaces.Remove(interfaceName);
	}

	/// <summary>
	/// Null when no living interface is registered under that name.
	/// </summary>
	public static GameObject GetInterface(string interfaceName)
	{
		InterfaceInfo info;
		if (registeredInterfaces.TryGetValue(interfaceName, out info) && info.menuObject != null)
		{
			return info.menuObject;
		}
		return null;
	}

	/// <summary>
	/// Puts the interface at the level, detaching the one there and, with isNeedDetachUpper, all
	/// above it; a level past the top attaches on top.
	/// </summary>
	public static void AttachInterface(int level, string interfaceName, bool isNeedDetachUpper = true)
	{
		InterfaceInfo info = FindOrCreate(interfaceName);
		if (info == null)
		{
			Debug.LogWarning("MenuProcessor: no interface " + interfaceName);
			return;
		}

		int attachedLevel = attachedInterfaces.IndexOf(info);
		if (attachedLevel >= 0 && attachedLevel != level)
		{
			Detach(attachedLevel);
		}
		level = Mathf.Clamp(level, 0, attachedInterfaces.Count);

		if (isNeedDetachUpper)
		{
			for (int i = attachedInterfaces.Count - 1; i > level; i--)
			{
				Detach(i);
			}
		}

		if (level < attachedInterfaces.Count)
		{
			if (attachedInterfaces[level] == info)
			{
				return;
			}
			Detach(level);
		}

		attachedInterfaces.Insert(level, info);
		MainInterface.levelOfCurrentAttachedInterface = level;
		info.menuObject.SetActive(true);
		Vector3 position = info.menuObject.transform.localPosition;
		info.menuObject.transform.localPosition = new Vector3(position.x, position.y, -10f * level);
		if (info.onShowing != null)
		{
			info.onShowing();
		}
	}

	public static void DetachInterface(string interfaceName)
	{
		for (int i = attachedInterfaces.Count - 1; i >= 0; i--)
		{
			if (attachedInterfaces[i].name == interfaceName)
			{
				Detach(i);
			}
		}
	}

	/// <summary>
	/// Runs the open callback the interface registered; one without it is attached on the upper
	/// level.
	/// </summary>
	public static void OpenInterface(string interfaceName)
	{
		InterfaceInfo info = FindOrCreate(interfaceName);
		if (info != null && info.openMenu != null)
		{
			info.openMenu();
		}
		else
		{
			AttachInterface((int)PossibleInterface.Up, interfaceName);
		}
	}

	/// <summary>
	/// Runs the back callback of the topmost attached interface that has one.
	/// </summary>
	public static void SimulateBackButtonPressing()
	{
		for (int i = attachedInterfaces.Count - 1; i >= 0; i--)
		{
			if (attachedInterfaces[i].onBackPressed != null)
			{
				attachedInterfaces[i].onBackPressed();
				return;
			}
		}
	}

	/// <summary>
	/// A sprite button whose pressed sprite shows while it is held; size scales its hit area.
	/// </summary>
	public static GameObject CreateSimpleButton(string buttonName, string atlasName, string normalSprite, string pressedSprite, Vector2 size, MouseInput.ButtonClickDelegate clickDelegate)
	{
		GameObject button = SpriteCreator.CreateSpriteFromAtlas(buttonName, atlasName, normalSprite);
		button.layer = LayerMask.NameToLayer("Interface");

		GameObject pressed = SpriteCreator.CreateSpriteFromAtlas(buttonName + "Pressed", atlasName, pressedSprite);
		pressed.transform.parent = button.transform;
		pressed.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		pressed.layer = LayerMask.NameToLayer("Interface");
		pressed.SetActive(false);

		ButtonScript.MakeButton(button, new GameObject[0], new GameObject[1] { pressed }, clickDelegate, size.x, size.y);
		return button;
	}

	static InterfaceInfo FindOrCreate(string interfaceName)
	{
		InterfaceInfo info;
		if (registeredInterfaces.TryGetValue(interfaceName, out info) && info.menuObject != null)
		{
			return info;
		}
		Func<string, GameObject> creator;
		if (interfaceCreators.TryGetValue(interfaceName, out creator))
		{
			GameObject created = creator(interfaceName);
			if (created != null && registeredInterfaces.TryGetValue(created.name, out info) && info.menuObject != null)
			{
				return info;
			}
		}
		return null;
	}

	static void Detach(int level)
	{
		InterfaceInfo info = attachedInterfaces[level];
		attachedInterfaces.RemoveAt(level);
		if (info.menuObject != null)
		{
			info.menuObject.SetActive(false);
		}
		if (info.onHiding != null)
		{
			info.onHiding();
		}
	}
}
