// Stand-in for the key-rebinding plug-in: the bindings (RebindableKey), the manager that keeps
// them in PlayerPrefs (RebindableData) and the static key queries by input name (RebindableInput).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RebindableKey
{
	public string inputName;
	public KeyCode input;

	public RebindableKey()
	{
	}

	public RebindableKey(string inputName, KeyCode input)
	{
		this.inputName = inputName;
		this.input = input;
	}
}

/// <summary>On the object named "Rebindable Manager", tagged "ControlsManager".</summary>
public class RebindableData : MonoBehaviour
{
	// The defaults, in the order of Controls.GetDefaults.
	public List<RebindableKey> defaultKeys = new List<RebindableKey>
	{
		new RebindableKey("up", KeyCode.W),
		new RebindableKey("down", KeyCode.S),
		new RebindableKey("left", KeyCode.A),
		new RebindableKey("right", KeyCode.D),
		new RebindableKey("shoot laser", KeyCode.Mouse0),
		new RebindableKey("drop bomb", KeyCode.Mouse1),
		new RebindableKey("eject", KeyCode.LeftShift),
		new RebindableKey("beam toggle", KeyCode.Space),
		new RebindableKey("mothership", KeyCode.E),
	};

	private List<RebindableKey> currentKeys;

	/// <summary>
	/// The current bindings: on the first call, the defaults with any binding saved by SaveKeys
	/// in their place. Always the same list, so edits to its entries are what SaveKeys stores.
	/// </summary>
	public List<RebindableKey> GetCurrentKeys()
	{
		if (currentKeys == null)
		{
			currentKeys = new List<RebindableKey>();
			foreach (RebindableKey key in defaultKeys)
			{
				string prefsKey = PrefsKey(key.inputName);
				KeyCode input = PlayerPrefs.HasKey(prefsKey) ? (KeyCode)PlayerPrefs.GetInt(prefsKey) : key.input;
				currentKeys.Add(new RebindableKey(key.inputName, input));
			}
		}
		return currentKeys;
	}

	/// <summary>Stores each current binding in PlayerPrefs under "Rebind " + its input name.</summary>
	public void SaveKeys()
	{
		foreach (RebindableKey key in GetCurrentKeys())
		{
			PlayerPrefs.SetInt(PrefsKey(key.inputName), (int)key.input);
		}
	}

	/// <summary>The bound key's name (e.g. "E"), or "" for an unknown input.</summary>
	public string KeyName(string inputName)
	{
		RebindableKey key = Binding(inputName);
		return key == null ? string.Empty : key.input.ToString();
	}

	internal RebindableKey Binding(string inputName)
	{
		foreach (RebindableKey key in GetCurrentKeys())
		{
			if (key.inputName == inputName)
			{
				return key;
			}
		}
		return null;
	}

	static string PrefsKey(string inputName)
	{
		return "Rebind " + inputName;
	}
}

/// <summary>Key queries by input name, through the scene's RebindableData.</summary>
public static class RebindableInput
{
	/// <summary>Whether the key bound to the input is held; false without a manager or binding.</summary>
	public static bool GetKey(string inputName)
	{
		RebindableKey key = Binding(inputName);
		return key != null && key.input != KeyCode.None && Input.GetKey(key.input);
	}

	/// <summary>Whether the key bound to the input went down this frame.</summary>
	public static bool GetKeyDown(string inputName)
	{
		RebindableKey key = Binding(inputName);
		return key != null && key.input != KeyCode.None && Input.GetKeyDown(key.input);
	}

	static RebindableKey Binding(string inputName)
	{
		GameObject manager = GameObject.FindGameObjectWithTag("ControlsManager");
		if (manager == null)
		{
			return null;
		}
		RebindableData data = manager.GetComponent<RebindableData>();
		return data == null ? null : data.Binding(inputName);
	}
}
